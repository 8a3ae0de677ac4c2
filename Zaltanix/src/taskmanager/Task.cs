namespace zaltanix.taskmanager
{
    /// <summary>A unit of work run by the task manager.</summary>
    public abstract class Task
    {
        public void Start()
        {
            DoStart();
        }

        protected abstract void DoStart();
    }
}
