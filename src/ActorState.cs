/// <summary>
/// A state of an Actor, same shape as BommState: Actor.TransState calls Exit on the old state and
/// Enter(actor) on the new one, and the actor's Update pumps Update.
/// </summary>
public abstract class ActorState
{
    public abstract ActorStateType StateType
    {
        get;
    }

    public abstract void Enter(params object[] param);

    public abstract void Update();

    public abstract void Exit();
}
