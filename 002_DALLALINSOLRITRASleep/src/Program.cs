using System;

namespace DALLALIN.SOLRITRA.Sleep {
    class Program {
        static void Main(string[] args) {
            int s = 1;
            if(args.Length > 0) {
                // An unparsable argument sets s to 0, so there is no wait; one second applies only
                // with no arguments.
                int.TryParse(args[0], out s);
            }
            System.Console.Write("等待" + s + "秒。");
            // Converts seconds to milliseconds, so 3 becomes 3000.
            System.Threading.Thread.Sleep(s * 1000);
        }
    }
}
