using System.Runtime.CompilerServices;

namespace Placemat
{
    // The start: as on the site's page, PlacematMain's static constructor starts everything.
    public static class Program
    {
        public static void Main()
        {
            // Runs PlacematMain's static constructor now; naming the type alone would not run it.
            RuntimeHelpers.RunClassConstructor(typeof(PlacematMain).TypeHandle);
        }
    }
}
