/*
 * Chooses how a parameter row is drawn. A ParameterInstanceRef whose parameter type is a
 * ParameterTypeRestriction gets the resource "ParameterEnumTemplate", and any other item gets
 * "ParameterDefaultTemplate".
 */
namespace Knx.Sdk.Demos.DcaApp.View
{
    using System.Windows;
    using System.Windows.Controls;

    using Knx.Ets.Sdk.Product;
    using Knx.Ets.Sdk.Project;

    public class ParameterTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var element = container as FrameworkElement;
            if (element != null)
            {
                var parameter = item as ParameterInstanceRef;

                if (parameter != null && parameter.ParameterRef.Parameter.ParameterType is ParameterTypeRestriction)
                {
                    // TryFindResource searches from the container up through its ancestors and the
                    // application resources. A missing resource, or one that is not a
                    // DataTemplate, yields null, so a restriction parameter then falls through to
                    // the base result rather than to the default template.
                    var template = element.TryFindResource("ParameterEnumTemplate") as DataTemplate;
                    if (template != null)
                    {
                        return template;
                    }
                }
                else
                {
                    var template = element.TryFindResource("ParameterDefaultTemplate") as DataTemplate;
                    if (template != null)
                    {
                        return template;
                    }
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
