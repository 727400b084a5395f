// Stand-in for PoolManager: PathologicalGames.PoolManager (the pools by name).
namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }
}
