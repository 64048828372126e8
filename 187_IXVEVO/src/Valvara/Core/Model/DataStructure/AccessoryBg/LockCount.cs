/*
 * Keeps an int counter that threads raise, lower and read under one private lock, so each change
 * and each read is atomic relative to the others; nothing stops it going below zero.
 */
namespace IXVEVO.Omen.Core.Model.DataStructure.AccessoryBg
{
    public class LockCount
    {
        private object _lock = new object();
        private int _taskCount = 0;

        public LockCount()
        {
        }

        public void IncreaceCounter()
        {
            lock (_lock)
            {
                _taskCount++;
            }
        }

        public void DecreaceCounter()
        {
            lock (_lock)
            {
                _taskCount--;
            }
        }

        public int GetCount()
        {
            int count = 0;
            lock (_lock)
            {
                count = _taskCount;
            }
            return count;
        }
    }
}
