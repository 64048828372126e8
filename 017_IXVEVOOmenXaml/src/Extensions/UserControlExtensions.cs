using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;
using System.IO.Packaging;

namespace IXVEVO.Omen.Xaml.Extensions
{
    /// <summary>
    /// Loads a compiled layout into an existing control by calling internal framework members found
    /// through reflection, so every lookup result is checked before use.
    /// </summary>
    public static class UserControlExtensions
    {
        /// <summary>
        /// Loads a view from a URI and associates it with the specified UserControl.
        /// </summary>
        /// <param name="userControl">The UserControl instance with which the view is associated.</param>
        /// <param name="baseUri">The URI string from which to load the view.</param>
        /// <exception cref="ArgumentNullException">Thrown when either userControl or baseUri is null or empty.</exception>
        /// <exception cref="InvalidOperationException">Thrown when resources cannot be found or accessed.</exception>
        public static void LoadViewFromUri(this UserControl userControl, string baseUri)
        {
            if (userControl == null)
            {
                throw new ArgumentNullException(nameof(userControl));
            }

            if (string.IsNullOrEmpty(baseUri))
            {
                throw new ArgumentNullException(nameof(baseUri));
            }

            // Both relative and absolute strings are accepted here and passed on to the resource
            // lookup.
            var uri = new Uri(baseUri, UriKind.RelativeOrAbsolute);

            // Use reflection to invoke internal method GetResourceOrContentPart
            var getResourceMethod = typeof(Application)?.GetMethod("GetResourceOrContentPart", BindingFlags.NonPublic | BindingFlags.Static);
            // A missing method and a missing resource both fall to the same "Resource not found"
            // error.
            if (getResourceMethod?.Invoke(null, new object[] { uri }) is PackagePart packagePart)
            {
                using (var stream = packagePart.GetStream())
                {
                    if (stream == null)
                    {
                        throw new InvalidOperationException("Failed to get the stream for the resource.");
                    }

                    // Use reflection to retrieve PackAppBaseUri
                    var packAppBaseUriProperty = typeof(BaseUriHelper)?.GetProperty("PackAppBaseUri", BindingFlags.NonPublic | BindingFlags.Static);
                    // The relative resource address is resolved against the application's pack
                    // base address so that relative references inside the layout resolve from the
                    // resource's own location.
                    if (packAppBaseUriProperty?.GetValue(null) is Uri packAppBaseUri)
                    {
                        var actualUri = new Uri(packAppBaseUri, uri);

                        var parserContext = new ParserContext { BaseUri = actualUri };

                        // Use reflection to invoke internal method LoadBaml
                        var loadBamlMethod = typeof(XamlReader)?.GetMethod("LoadBaml", BindingFlags.NonPublic | BindingFlags.Static);
                        if (loadBamlMethod == null)
                        {
                            throw new InvalidOperationException("Failed to retrieve LoadBaml method.");
                        }

                        // The existing control is passed as the root, so the layout populates this
                        // instance instead of creating a new one; the stream stays open until
                        // loading finishes.
                        loadBamlMethod.Invoke(null, new object[] { stream, parserContext, userControl, true });
                    }
                    else
                    {
                        throw new InvalidOperationException("Failed to retrieve PackAppBaseUri.");
                    }
                }
            }
            else
            {
                throw new InvalidOperationException("Resource not found: " + baseUri);
            }
        }
    }
}
