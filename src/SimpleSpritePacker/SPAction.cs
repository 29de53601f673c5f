/*
 * Serializable record of one sprite packer change: add or remove, the source object, and its
 * sprite info.
 */
using UnityEngine;
using System;

namespace SimpleSpritePacker
{
    [Serializable]
    public class SPAction
    {
        public enum ActionType
        {
            Sprite_Add = 0,
            Sprite_Remove
        }
        public ActionType actionType;
        public UnityEngine.Object resource;
        public SPSpriteInfo spriteInfo;
    }

}
