/*
 * Serializable pairing of a command string with an item data array.
 */
using UnityEngine;
using System;

[Serializable]
public class BreakCraftView
{
    public string cmd;
    public ItemDataInfo[] data;
}
