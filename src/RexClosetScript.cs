/*
 * A dressing station. When a player enters the start trigger it freezes them, snapshots their
 * skin, walks them to the body point and then shows OK and cancel buttons with a selection arrow.
 * While the buttons show, up and down move the arrow over head, body, foot and jets, and left and
 * right cycle that part through the player's api. OK refreshes the swap texture and saves, and
 * cancel restores the snapshot. Once the same player reaches the end trigger, the start trigger is
 * armed again and menu input goes back to the app's menu inputs.
 */
using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Seltemex.Libs;

public class RexClosetScript : GameBehavior {
    public ColliderDispatcher startTrigger;
    public ColliderDispatcher endTrigger;

    public GameObject onSprite;
    public GameObject offSprite;

    public Transform headPoint;
    public Transform bodyPoint;
    public Transform footPoint;
    public Transform jetsPoint;

    public SimpleTouchControl okButton;
    public SimpleTouchControl cancelButton;

    public ParticleSystem bootParticlesLeft;
    public ParticleSystem bootParticlesRight;

    public GameObject arrows;
    MenuInputSource menuInput;

    /// <summary>
    /// Indexed by ArrowIndex as 0 head, 1 body, 2 foot, 3 jets, the same numbering that Update
    /// uses.
    /// </summary>
    List<Transform> arrowPoints;
    int arrowIndex;
    bool buttonsEnabled;

    // state
    BodyPalletteData origBody;
    /// <summary>
    /// Snapshot taken when the station activates, which cancel uses to undo the player's edits.
    /// </summary>
    ColorPalletteData origBoots;
    ColorPalletteData origJets;
    SkinHeadType origHead;

    PlayerScript activePlayer;

    // Use this for initialization
    void Start() {
        startTrigger.triggerEnter += OnStartTriggered;
        startTrigger.IsActive = true;
        startTrigger.playerOnly = true;

        endTrigger.triggerEnter += OnEndTriggered;
        endTrigger.IsActive = false;
        endTrigger.playerOnly = true;

        okButton.TouchEnded += OnOkClicked;
        cancelButton.TouchEnded += OnCancelClicked;

        menuInput = new MenuInputSource();
        arrowPoints = new List<Transform> { headPoint, bodyPoint, footPoint, jetsPoint };

        // No player is set yet, so IsActive = false here only shows the off sprite and hides the
        // controls, and ArrowIndex 1 places the arrow with the boot particles hidden.
        ArrowIndex = 1;
        IsActive = false;
    }

    // Update is called once per frame
    void Update() {
        menuInput.Update();
        if (!buttonsEnabled) return;

        // Only one action runs per frame: OK comes before back, then down, up and sideways.
        if (menuInput.inputSource.WasOkPressed) {
            OnOkClicked();
        }
        else if (menuInput.inputSource.WasBackPressed) {
            OnCancelClicked();
        }
        else if (menuInput.WasDownPressed) {
            ArrowIndex++;
        }
        else if (menuInput.WasUpPressed) {
            ArrowIndex--;
        }
        else if (menuInput.WasLeftPressed || menuInput.WasRightPressed) {
            // Left gives -1 and right +1; e.g. arrowIndex 2 with right pressed calls NextBoot(1).
            int pressDir = menuInput.WasLeftPressed ? -1 : 1;
            if (arrowIndex == 0) {
                activePlayer.api.NextHead(pressDir);
            }
            if (arrowIndex == 1) {
                activePlayer.api.NextBody(pressDir);
            }
            if (arrowIndex == 2) {
                activePlayer.api.NextBoot(pressDir);
            }
            if (arrowIndex == 3) {
                activePlayer.api.NextJets(pressDir);

                // After a jets change the boot particles take the new mid colours, with 1 added to
                // alpha so a zero-alpha palette colour still shows.
                var palette = activePlayer.model.skin.jets;
                bootParticlesLeft.startColor = palette.mid1.c32 + new Color(0, 0, 0, 1);
                bootParticlesRight.startColor = palette.mid2.c32 + new Color(0, 0, 0, 1);
            }
        }
    }

    /// <summary>
    /// Keeps the edited skin; setting IsActive false then re-enables the player and returns them to
    /// Normal state.
    /// </summary>
    void OnOkClicked() {
        activePlayer.api.RefreshSwapTexture();
        AppManager.Save();
        IsActive = false;
    }

    /// <summary>
    /// Head is restored on its own because SetPallettes takes only the three palettes.
    /// </summary>
    void OnCancelClicked() {
        activePlayer.api.SetPallettes(origBody, origBoots, origJets);
        activePlayer.model.skin.head = origHead;
        IsActive = false;
    }

    /// <summary>
    /// Takes the player from the collider's parents, and menu input then follows that player's
    /// input source; swapping the triggers stops a new session until the end trigger is reached.
    /// </summary>
    void OnStartTriggered(Collider2D obj) {
        activePlayer = obj.GetComponentInParent<PlayerScript>();
        menuInput.inputSource = activePlayer.inputSource;
        IsActive = true;

        startTrigger.IsActive = false;
        endTrigger.IsActive = true;
    }

    void OnEndTriggered(Collider2D obj) {
        PlayerScript ps = obj.GetComponentInParent<PlayerScript>();
        // Only the player who started the session re-arms the station.
        if (ps && ps == activePlayer) {
            startTrigger.IsActive = true;
            endTrigger.IsActive = false;

            menuInput.inputSource = AppManager.MenuInputs;
        }
    }

    /// <summary>
    /// Reads the on sprite's active state. Setting true with a player disables the player, moves
    /// the arrow to the head, plays the hover animation, snapshots the skin and starts the walk
    /// that later shows the buttons; setting false hides the controls and returns the player to
    /// Normal state.
    /// </summary>
    public bool IsActive {
        get { return onSprite.activeSelf; }
        set {
            onSprite.SetActive(value);
            offSprite.SetActive(!value);
            if (!value) {
                EnableButtons(false);
            }

            if (activePlayer != null) {
                activePlayer.api.Disable(value);

                if (value) {
                    ArrowIndex = 0;
                    activePlayer.api.PlayAnimation(RexAnims.Hover, false, 0);

                    origBody = activePlayer.model.skin.body.Clone();
                    origBoots = activePlayer.model.skin.boots.Clone();
                    origJets = activePlayer.model.skin.jets.Clone();
                    origHead = activePlayer.model.skin.head;

                    if (origJets != null) {
                        bootParticlesLeft.startColor = origJets.mid1.c32 + new Color(0, 0, 0, 1);
                        bootParticlesRight.startColor = origJets.mid2.c32 + new Color(0, 0, 0, 1);
                    }

                    StartCoroutine(_ShowButtons());
                }
                else {
                    activePlayer.model.ChangeState(PlayerStateType.Normal);
                }
            }
        }
    }

    /// <summary>
    /// buttonsEnabled gates Update's input handling together with the visibility of both buttons
    /// and the arrow.
    /// </summary>
    void EnableButtons(bool value) {
        buttonsEnabled = value;
        okButton.gameObject.SetActive(value);
        cancelButton.gameObject.SetActive(value);
        arrows.SetActive(value);
    }

    /// <summary>
    /// Moves the player toward the body point at 0.65 units per second until within 0.01, then
    /// turns them to face right and shows the controls; e.g. 0.13 units away takes about 0.2
    /// seconds.
    /// </summary>
    System.Collections.IEnumerator _ShowButtons() {
        while (Vector2.Distance(activePlayer.Pos, bodyPoint.transform.position) > 0.01f) {
            activePlayer.transform.position = Vector2.MoveTowards(activePlayer.Pos, bodyPoint.transform.position, 0.65f * Time.deltaTime);
            yield return null;
        }

        if (!activePlayer.IsFacingRight) {
            activePlayer.FlipX();
        }

        EnableButtons(true);
    }

    public int ArrowIndex {
        get { return arrowIndex; }
        set {
            // Clamps to 0..3, so up at 0 stays 0 and down at 3 stays 3; the arrow never wraps.
            arrowIndex = Mathf.Max(Mathf.Min(value, arrowPoints.Count-1), 0);
            arrows.transform.position = arrowPoints[arrowIndex].position;

            // Boot particles show only while the jets row is selected.
            bootParticlesLeft.gameObject.SetActive(arrowIndex == 3);
            bootParticlesRight.gameObject.SetActive(arrowIndex == 3);

        }
    }
}
