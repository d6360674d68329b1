/*
 * Chooses the Xamarin.Forms template for each row: a SubTotalData item with a company name gets
 * the company template, while rows with no name, other item types or an exception get the detail
 * template.
 */
using System;
using Xamarin.Forms;

using TorlaZa;

namespace TorlaZa.Views
{
    public class SubTotalTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SubtotalCompanyTemplate { get; set; }
        public DataTemplate SubtotalDetailTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            try
            {
                // The "as" cast yields null instead of throwing when the item is not SubTotalData.
                ViewModels.Page_3_2_2_ViewModel.SubTotalData dataStore = item as ViewModels.Page_3_2_2_ViewModel.SubTotalData;

                if (dataStore != null)
                {
                    // Null and empty names both count as detail rows.
                    if (String.IsNullOrEmpty(dataStore.CompanyName))
                    {
                        return SubtotalDetailTemplate;
                    }
                    else
                    {
                        return SubtotalCompanyTemplate;
                    }
                }
                else
                {
                    return SubtotalDetailTemplate;
                }
            }
            catch (Exception)
            {
                return SubtotalDetailTemplate;
            }
        }
    }
}
