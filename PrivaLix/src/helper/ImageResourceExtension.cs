using System;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.helper
{
    /// <summary>
    /// XAML markup for the images embedded in PrivaLix: `{helper:ImageResource PrivaLix.images.close.png}`
    /// or `{helper:ImageResource Source=PrivaLix.images.close.png}`. The name is the full
    /// manifest resource name. Code finds the same assembly through
    /// typeof(ImageResourceExtension).GetTypeInfo().Assembly.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }
            return ImageSource.FromResource(Source, typeof(ImageResourceExtension).GetTypeInfo().Assembly);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
