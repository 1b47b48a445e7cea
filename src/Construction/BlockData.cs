/*
 * Holds a block's global instance ID and the type ID used to look up its config.
 */
using UnityEngine;

namespace Construction{
    public class BlockData 
    {
        public int instance_id;
        public int block_type;
        public BlockData(int instance, int type)
        {
            instance_id = instance;
            block_type = type;
        }

    }
}
