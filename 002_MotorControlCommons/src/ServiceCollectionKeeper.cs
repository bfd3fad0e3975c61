/*
 * Holds one process-wide IServiceProvider in a static property. Inititalize throws
 * ArgumentNullException on null, stores the provider on its first call only and ignores later
 * calls, so the first provider stays for the life of the process.
 */
using System;

namespace MotorControl.Commons {
    public class ServiceCollectionKeeper {
        public static IServiceProvider ServiceProvider { get; private set; }
        private static ServiceCollectionKeeper _serviceCollectionKeeper;

        private ServiceCollectionKeeper (IServiceProvider serviceProvider) {
            ServiceProvider = serviceProvider;
        }

        public static void Inititalize (IServiceProvider serviceProvider) {
            if (serviceProvider == null) {
                throw new ArgumentNullException("serviceProvider");
            }

            // The private instance exists only to mark that a provider has already been stored.
            if (_serviceCollectionKeeper == null) {
                _serviceCollectionKeeper = new ServiceCollectionKeeper(serviceProvider);
            }
        }
    }
}
