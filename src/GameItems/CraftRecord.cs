/*
 * One ingredient row of a craft recipe: res_count units of res_id make item_id, gated by
 * player_level, with group and group level stored as bytes.
 */
using UnityEngine;
using System;
using SQLite4Unity3d;

namespace GameItems
{
    [Serializable]
    public class CraftRecord
    {
        public int item_id { get; set; }
        public int res_id { get; set; }
        public int res_count { get; set; }
        public int player_level { get; set; }
        public byte item_group { get; set; }
        public byte group_level { get; set; }

    }

}
