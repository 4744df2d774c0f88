/*
 * Records and approves client workstations on the server, adding a time-window auto-approval on
 * top of the base authorized-client repository. AuthorizeClient finds an existing record by
 * username and workstation, ignoring case, and approves it while the server's authorization window
 * is open; a client with no matching record is stored as new. AuthorizeRemoteClient adds a
 * configured block flag, GetAuthenticatedClientStatus reports approval as 1 or 0, and the last two
 * methods return configuration values. A single service instance handles every call, so all of
 * them share one _posServer.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using DataAccess;
using DataAccess.Repositories.Inventory;
using IDataAccess.Models;

namespace POSLibrary.Repositories
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class AuthorizedClientServiceRepository : AuthorizedClientRepository
    {
        private POSServer _posServer;

        public AuthorizedClientServiceRepository(POSServer posServer)
        {
            _posServer = posServer;
        }

        public override AuthorizedClient AuthorizeClient(AuthorizedClient client, bool blocked = false)
        {
            AuthorizedClient remoteClient = null;
            // Lookup needs both username and workstation; without them a positive ClientID goes to
            // the base logic, and otherwise a new record is created without any lookup.
            if (!string.IsNullOrEmpty(client.Username) && !string.IsNullOrEmpty(client.Workstation))
            {
                using (var db = new POSEntities())
                {
                    remoteClient = db.AuthorizedClients.Where(c => c.Username.Equals(client.Username, StringComparison.OrdinalIgnoreCase) && c.Workstation.Equals(client.Workstation, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                }
            }
            else if (client.ClientID > 0)
            {
                return base.AuthorizeClient(client);
            }
            if (remoteClient != null)
            {
                // Window check, e.g. authorization at 10:00 UTC with a 15-minute timeout approves
                // requests up to and including 10:15.
                if (_posServer.ClientAuthorizationTime.AddMinutes(_posServer.ClientTimeoutMinutes) >= DateTime.UtcNow)
                {
                    remoteClient.RequestTime = DateTime.UtcNow;
                    remoteClient.ApprovalTime = DateTime.UtcNow;
                    remoteClient.Approved = true;
                    remoteClient.Blocked = blocked;
                    return base.Update(remoteClient, remoteClient.ClientID.ToString());
                }
                // Outside the window an existing record comes back unchanged, keeping its earlier
                // approval and blocked state.
                return remoteClient;
            }
            // New clients are always stored, even when the window is closed; they are simply saved
            // as not approved.
            client.RequestTime = DateTime.UtcNow;
            client.ApprovalTime = DateTime.UtcNow;
            if (_posServer.ClientAuthorizationTime.AddMinutes (_posServer.ClientTimeoutMinutes) >= DateTime.UtcNow)            
                client.Approved = true;            
            else            
                client.Approved = false;
            client.Blocked = blocked;
            return Create(client);
        }

        public AuthorizedClient AuthorizeRemoteClient(AuthorizedClient client)
        {
            bool autoBlock = false;
            try
            {
                // A missing or unparsable setting is swallowed and leaves autoBlock false.
                autoBlock = bool.Parse(ConfigurationManager.AppSettings["AutoBlockClients"]);
            }
            catch { }
            return AuthorizeClient(client, autoBlock);
        }

        public int GetAuthenticatedClientStatus(PrileTor.ICRUDS.SearchInput searchInput)
        {
            if (!string.IsNullOrEmpty(searchInput.source) && !string.IsNullOrEmpty(searchInput.key))
            {
                AuthorizedClient client;
                using (var db = new POSEntities())
                {
                    client = db.AuthorizedClients.Where(c => c.Username.Equals(searchInput.key, StringComparison.OrdinalIgnoreCase) && c.Workstation.Equals(searchInput.source, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                }
                // Only an explicit true approval yields 1; a missing client, null approval, a
                // blocked client or an empty key or source all yield 0.
                if (client != null && client.Approved.HasValue)
                {
                    if (client.Approved.Value)
                        return 1;
                    if (client.Blocked == true)
                        return 0;
                    return 0;
                }
            }
            return 0;
        }

        public string GetOfficeSubscription(PrileTor.ICRUDS.SearchInput searchInput)
        {
            return ConfigurationManager.AppSettings["SiteType"];
        }

        public string GetConfiguredTaxRates()
        {
            float vatRate = 0.0f, otherTaxRate = 0f;
            try
            {
                vatRate = float.Parse(ConfigurationManager.AppSettings["SalesTaxRate"], CultureInfo.InvariantCulture);
            }
            catch { }
            try
            {
                otherTaxRate = float.Parse(ConfigurationManager.AppSettings["OtherRates"], CultureInfo.InvariantCulture);
            }
            catch { }
            // Either rate falls back to 0 when missing or invalid; invariant formatting gives
            // output such as "0.2:0.05".
            return string.Format("{0}:{1}", vatRate.ToString(CultureInfo.InvariantCulture), otherTaxRate.ToString(CultureInfo.InvariantCulture));
        }
    }
}
