namespace GALMEZA.Reusable.Scriptable.Powerups
{
    /// <summary>
    /// An effect that ContiniousEffectsController runs every frame: Execute until IsComplete, then
    /// Exit.
    /// </summary>
    public interface IContiniousEffects
    {
        bool IsComplete { get; }

        float ExecutionTime { get; }

        void Execute();

        void Exit();
    }
}
