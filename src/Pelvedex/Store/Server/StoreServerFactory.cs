/*
 * Supplies the server client that StoreLogicFactory gives each new StoreLogic.
 */
using Pelvedex.Store.Server;

namespace Pelvedex.Store.Server
{
    public static class StoreServerFactory
    {
        public static IStoreServer Create()
        {
            return new StoreServerWww();
        }
    }
}
