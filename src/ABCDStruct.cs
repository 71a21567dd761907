/*
 * Holds four unsigned 32-bit integers together as one plain value type.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins;

internal struct ABCDStruct {
  public uint A, B, C, D;
}
