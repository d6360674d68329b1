/*
 * Rewrites an expression tree by swapping parameter nodes through a map. Compose in
 * ExpressionExtensions uses it to point the second lambda's body at the first lambda's parameters,
 * so the merged body shares one parameter list.
 */
using System.Linq.Expressions;
using System.Collections.Generic;

namespace Utility.Toolbox.Extensions
{


    public class ParameterRebinder : ExpressionVisitor
    {
        #region 变量声明
        private readonly Dictionary<ParameterExpression, ParameterExpression> map;
        #endregion
        #region 构造方法
        public ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map)
        {
            // A null map becomes an empty one, so visiting then leaves every parameter unchanged.
            this.map = map != null ? map : new Dictionary<ParameterExpression, ParameterExpression>();
        }
        #endregion

        #region 静态方法
        public static Expression ReplaceParameters(Dictionary<ParameterExpression, ParameterExpression> map, Expression exp)
        {
            return new ParameterRebinder(map).Visit(exp);
        }
        #endregion

        #region 公共方法
        protected override Expression VisitParameter(ParameterExpression p)
        {
            ParameterExpression replacement;
            // Lookup uses the map's key comparison, so only the exact parameter nodes used as keys
            // are swapped. Any other parameter is kept as is.
            if (map.TryGetValue(p, out replacement))
            {
                p = replacement;
            }
            return base.VisitParameter(p);
        }
        #endregion
    }
}
