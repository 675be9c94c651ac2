// Stand-in for the remote BIM catalogue and pricing web service: started as its own program,
// `BimService <port> [catalogue.xml]`, it answers on http://127.0.0.1:<port>/ until it is stopped.
namespace BimService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("usage: BimService <port> [catalogue.xml]");
                return 2;
            }
            using var server = new BimServer(port, args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "catalogue.xml"));
            server.Start();
            Console.WriteLine($"BIM service listening on {server.Address}Service/V2/BIMService.asmx");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
