/*
 * Returns the StoreLogic already on the object, or adds one and gives it a server from
 * StoreServerFactory; an existing component keeps whatever server it had.
 */
using Pelvedex.Store.Logic;
using Pelvedex.Store.Server;
using UnityEngine;

namespace Pelvedex.Store.Logic
{
    public static class StoreLogicFactory
    {
        public static IStoreLogic Create(GameObject go)
        {
            var logic = go.GetComponent<StoreLogic>();
            if (logic == null)
            {
                logic = go.AddComponent<StoreLogic>();
                logic.iStoreServer = StoreServerFactory.Create();
            }
            return logic;
        }
    }
}
