/*
 * Exposes a routed effect that Xamarin.Forms resolves to a platform implementation by its
 * identifier.
 */
using Xamarin.Forms;

namespace AcademyMobileApp.Views.Effects
{
    public class BackgroundEntryEffect : RoutingEffect
    {
        public BackgroundEntryEffect() : base("MyCompany.BackgroundEffect")
        {
        }
    }
}
