/*
 * Holds one shared instance of each of four core view models behind static getters. Each is
 * created on first access and the same object is returned afterwards; nothing here clears them, so
 * their state lives as long as the process.
 */
using PrivaLix.viewmodel;
using PrivaLix.service;
namespace PrivaLix
{
    public class CoreViewmodel
    {
        // Views
        private static viewmodelCoreNavigation coreNavigation_Instance;
        /// <summary>
        /// These backing fields stay null until the matching getter is first read.
        /// </summary>
        private static CoreLayerNavigation coreLayerNavigation_Instance;
        private static viewmodelCoreMenu coreMenu_Instance;
        private static viewmodelCoreRun coreRun_Instance;

        /// <summary>
        /// Get CoreNavigation_Instance
        /// </summary>
        public static viewmodelCoreNavigation CoreNavigation_Instance {
            get
            {
                if (coreNavigation_Instance == null)
                {
                    coreNavigation_Instance = new viewmodelCoreNavigation();
                }
                return coreNavigation_Instance;
            }
        }

        /// <summary>
        /// Get CoreLayerNavigation_Instance
        /// </summary>
        public static CoreLayerNavigation CoreLayerNavigation_Instance {
            get
            {
                
                if (coreLayerNavigation_Instance == null)
                {
                    coreLayerNavigation_Instance = new CoreLayerNavigation();
                }
                return coreLayerNavigation_Instance;
            }
        }

        /// <summary>
        /// Get CoreMenu_Instance
        /// </summary>
        public static viewmodelCoreMenu CoreMenu_Instance
        {
            // CoreUserSync also uses this instance to raise picture property changes on the main
            // thread.
            get
            {
                if (coreMenu_Instance == null)
                {
                    coreMenu_Instance = new viewmodelCoreMenu();
                }
                return coreMenu_Instance;
            }
        }

        /// <summary>
        /// Get CoreRun_Instance
        /// </summary>
        public static viewmodelCoreRun CoreRun_Instance
        {
            // CoreUserSync applies synced app-cache values through this instance, so it is created
            // on the first sync reply if nothing read it earlier.
            get
            {
                if (coreRun_Instance == null)
                {
                    coreRun_Instance = new viewmodelCoreRun();
                }
                return coreRun_Instance;
            }
        }
    }
}
