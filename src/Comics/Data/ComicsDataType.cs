/*
 * Kinds of comics data; NewGame is the only member and has the value 0.
 */
using UnityEngine;

namespace Comics.Data {
    public enum ComicsDataType {
        NewGame,
    }
}
