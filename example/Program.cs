using System;
using System.Globalization;

namespace Obtanix.Example
{
    // Runs the app from its first screen to the main screen, standing at the latitude and longitude given.
    public static class Program
    {
        public static int Main(string[] args)
        {
            double latitude, longitude;
            if (args.Length != 2
                || !double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !double.TryParse(args[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
            {
                Console.Error.WriteLine("usage: Example LATITUDE LONGITUDE");
                return 2;
            }
            return new MenuHost(latitude, longitude, Console.Out).Run();
        }
    }
}
