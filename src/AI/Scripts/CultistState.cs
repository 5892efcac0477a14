/*
 * Base for cultist states; OnStateEnter stores the shared context that later tick and exit calls
 * read through Context.
 */
namespace AI.Scripts
{
    public abstract class CultistState
    {
        protected CultistStateContext Context;

        public abstract void OnStateTick();

        public virtual void OnStateEnter(CultistStateContext context)
        {
            Context = context;
        }

        public virtual void OnStateExit() { }
    }
}
