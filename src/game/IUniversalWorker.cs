namespace game
{
    /// <summary>
    /// Anything that can do a stage's work at a CUniversalObject.
    /// </summary>
    public interface IUniversalWorker
    {
        E_PEOPLE_TYPE worker_type { get; }

        void SetWorkAnimation(string animationName, float animationTime);

        void StopWorking(CUniversalObject obj);
    }
}
