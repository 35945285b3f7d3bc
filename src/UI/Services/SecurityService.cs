/*
 * Checks a user and password against the cashiers the repository returns and, on a match, keeps
 * that cashier as the logged-in one for the rest of the program to read.
 */
using System.Linq;

using UI.Model;

namespace UI.Services
{
    /// <summary>
    /// Holds the logged-in cashier.
    /// </summary>
    public class SecurityService
    {
        private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SecurityService));

        private readonly RepositoryService repository;

        public SecurityService(RepositoryService repository)
        {
            this.repository = repository;
        }

        public Cashier Cashier { get; private set; }

        /// <summary>
        /// Logs in the cashier whose user and password the synchronisation delivered.
        /// </summary>
        public bool Login(string user, string password)
        {
            // The first cashier whose user and password both match exactly is taken; a failed
            // login returns false and leaves any earlier Cashier in place rather than clearing it.
            Cashier cashier = this.repository.GetCashiers().FirstOrDefault(c => c.User == user && c.Password == password);
            logger.InfoFormat("Login {0}: {1}", user, cashier != null);
            if (cashier != null)
            {
                this.Cashier = cashier;
            }
            return cashier != null;
        }
    }
}
