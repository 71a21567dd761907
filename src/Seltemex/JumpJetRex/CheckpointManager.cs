/*
 * Declares CheckpointManager, an empty class with no fields or methods.
 */
using Seltemex.JumpJetRex.Player;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
  public class CheckpointManager
  {
  }
}
