// Stand-in for PlayMaker's HutongGames.PlayMaker.FsmStateAction (package not available here).
namespace HutongGames.PlayMaker
{
    /// <summary>
    /// One step of an FSM state. The FSM calls OnEnter, then OnUpdate every frame until the
    /// action calls Finish.
    /// </summary>
    public abstract class FsmStateAction
    {
        public bool Finished { get; private set; }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public void Finish()
        {
            Finished = true;
        }
    }
}
