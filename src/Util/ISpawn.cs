namespace Util
{
    /// <summary>
    /// Callbacks of a pooled component (see ComponentPool).
    /// </summary>
    public interface ISpawn
    {
        // Once, when the pool makes the object.
        void OnInit();
        // Each time it is handed out.
        void OnSpawn();
        // Each time it is given back.
        void OnDespawn();
    }
}
