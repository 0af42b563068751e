/*
 * XAML markup extension that resolves its Source string, settable as element content, through the
 * shared ImageCatalog instance.
 */
using System;

using Xamarin.Forms;

using Xamarin.Forms.Xaml;
using MibeTec;

namespace MibeTec.Controls
{
    [ContentProperty("Source")]
    public class ImageSourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return ImageCatalog.Instance.GetImage(Source);
        }
    }
}
