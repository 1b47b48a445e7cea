namespace TodoSystem
{
    /// <summary>
    /// UNDONE counts up, DONE waits for its award to be taken, INVALID has been paid.
    /// </summary>
    public enum TodoState
    {
        UNDONE = 0,
        DONE = 1,
        INVALID = 2
    }

    /// <summary>
    /// One to-do task of the player: how far it is and its state.
    /// </summary>
    public class TodoData
    {
        public int id;
        public int done_count;
        public TodoState state;

        public TodoData(int id, int done_count, TodoState state)
        {
            this.id = id;
            this.done_count = done_count;
            this.state = state;
        }
    }
}
