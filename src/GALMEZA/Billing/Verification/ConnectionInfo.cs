/*
 * Fixed host and port that BillingVerificator connects to over TCP for each purchase check.
 */
namespace GALMEZA.Billing.Verification
{
    /// <summary>
    /// Address of the billing server.
    /// </summary>
    public class ConnectionInfo
    {
        public ConnectionInfo(string address, int port)
        {
            Address = address;
            Port = port;
        }

        public string Address { get; private set; }

        public int Port { get; private set; }
    }
}
