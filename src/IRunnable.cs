/*
 * Start and stop contract shared by the location providers.
 */
namespace DeepCast {
    internal interface IRunnable {
        void Start();
        void Stop();
    }
}
