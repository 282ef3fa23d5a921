using LichTiViVN.Models;
using Xamarin.Forms;

namespace LichTiViVN.Selectors
{
    /// <summary>
    /// A programme with genres gets ValidTemplate, which shows them; one without gets
    /// InvalidTemplate.
    /// </summary>
    public class ProgramDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ValidTemplate { get; set; }
        public DataTemplate InvalidTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            return string.IsNullOrEmpty(((Program)item).genres) ? InvalidTemplate : ValidTemplate;
        }
    }
}
