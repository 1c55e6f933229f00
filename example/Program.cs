using System;
using System.Globalization;
using System.Linq;

namespace Obtanix.Example
{
    // Runs the app from its first screen to the main screen, standing at the first latitude and longitude given, then
    // walks through each further pair as the device's next GPS fix.
    public static class Program
    {
        public static int Main(string[] args)
        {
            var numbers = args.Select(x => double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : double.NaN).ToArray();
            if (numbers.Length < 2 || numbers.Length % 2 != 0 || numbers.Any(double.IsNaN))
            {
                Console.Error.WriteLine("usage: Example LATITUDE LONGITUDE [LATITUDE LONGITUDE ...]");
                return 2;
            }
            var fixes = Enumerable.Range(1, numbers.Length / 2 - 1).Select(i => new[] { numbers[2 * i], numbers[2 * i + 1] }).ToArray();
            using (var host = new MenuHost(numbers[0], numbers[1], Console.Out))
            {
                return host.Run(fixes);
            }
        }
    }
}
