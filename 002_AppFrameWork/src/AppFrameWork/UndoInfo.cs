/*
 * Holds a start and end index as longs, both zero after construction.
 */
namespace AppFrameWork
{ 
    public class UndoInfo
    {
        public long StartIndex;
        public long EndIndex;
        public UndoInfo()
        {
            StartIndex = 0;
            EndIndex = 0;
        }
    }
}
