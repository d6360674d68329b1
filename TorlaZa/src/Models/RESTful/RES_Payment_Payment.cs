namespace TorlaZa.Models.RESTful
{
    /// <summary>
    /// A payment answer kept by Page_3_1_8 (RESOrder); it carries no fields of its own.
    /// </summary>
    public class RES_Payment_Payment
    {
    }
}
