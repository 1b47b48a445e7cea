/*
 * Holds -1, the index GraphSparse writes into removed nodes.
 */
using UnityEngine;

namespace HoneyComb {
    public class NodeTypeEnum {
        public const int invalid_node_index = -1;
    }//endof NodeTypeEnum
}
