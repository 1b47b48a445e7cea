using System.Collections.Generic;

namespace PlaneHexMap {
    /// <summary>
    /// Steps whose cost is fixed before a search: a step from one hex to another that must leave
    /// a given amount of the round's action (0 = the round ends on arrival).
    /// </summary>
    public class PreResearchStrategy {
        private Dictionary<long, float> mSteps = new Dictionary<long, float>();

        public void Preprocess(int from, int to, float remain) {
            mSteps[Key(from, to)] = remain;
        }

        public bool TryGetRemain(int from, int to, out float remain) {
            return mSteps.TryGetValue(Key(from, to), out remain);
        }

        public void Clear() {
            mSteps.Clear();
        }

        static long Key(int from, int to) {
            return ((long)from << 32) | (uint)to;
        }
    }
}
