// Stand-in for the Firebase SDK: Firebase.FirebaseApp (the dependency check: the stand-in needs nothing from the
// device, so it finds everything there; the task completes on the thread pool's time, as the SDK's does).
using System.Threading.Tasks;

namespace Firebase
{
    public static class FirebaseApp
    {
        public static Task<DependencyStatus> CheckDependenciesAsync()
        {
            return Task.Run(() => DependencyStatus.Available);
        }
    }
}
