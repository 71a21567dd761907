/*
 * An empty GuiBehavior subclass that declares no members of its own.
 */
using Seltemex.JumpJetRex;
using Seltemex.Libs;
using UnityEngine;

public class NGUI_ItemFound : GuiBehavior
{

}
