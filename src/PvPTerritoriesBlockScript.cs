/*
 * Makes a block that players capture by hitting it with a jet shot, which explodes on contact, or
 * by touching it with their flip collider; the block then takes on that player's colour. Each
 * frame in territory mode it checks whether another player stands inside the region bounds and
 * switches between Disabled, Active and Conflicted. While the block is Active, the owner earns one
 * point per interval through the PvP manager. When ownership changes hands or the owner dies, the
 * old owner loses one point.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

using Seltemex.JumpJetRex;
using Seltemex.JumpJetRex.Player;

public class PvPTerritoriesBlockScript : GameBehavior {

    public tk2dSprite regionSprite;
    public BoxCollider2D regionBounds;
    public tk2dSprite lightSprite;
    public tk2dSprite glowSprite;
    public bool territoryMode;

    private PlayerScript owner;
    private Color ownerColor;
    private bool isRegionConflicted;
    private float timeToNextPoint;
    private PvPGameManager pvpManager;

    /// <summary>
    /// AwardPoint sets the next point at Time.time plus this value, so at 1 an uncontested owner
    /// gains about one point per second.
    /// </summary>
    private float pointInterval = 1f;

    private States currentState = States.Disabled;

    enum States {
        Disabled = 0,
        Active,
        Conflicted
    }

    void Start() {
        Collisions.triggerEnter = OnBlockTriggered;
        pvpManager = FindObjectOfType<PvPGameManager>();

        // The region starts at zero scale so that SetOwner's DOScale grows it from nothing.
        regionSprite.transform.localScale = Vector2.zero;
        regionSprite.gameObject.SetActive(territoryMode);

        SetState(States.Disabled);

        if(territoryMode) {
            PvPGameManager manager = FindObjectOfType<PvPGameManager>();
            manager.gameStarted += () => {
                foreach(PlayerScript player in AppManager.Players.instances) {
                    player.actions.killed += OnPlayerKilled;
                }
            };
        }
    }

    void OnPlayerKilled(PlayerScript player, GameObject hitter) {
        // Only the current owner's death clears the block, so CheckStates drops it to Disabled on
        // the next Update.
        if(player == owner && territoryMode) {
            SetOwner(null);
        }
    }

    void OnBlockTriggered(Collider2D obj) {

        if(obj.CompareTag(GameTags.KillJets)) {
            JetshotScript jet = obj.GetComponentInParent<JetshotScript>();
            jet.Explode(true, 1f,false);
            SetOwner(jet.owner);

        } else if(obj.CompareTag(GameTags.FlipCollider)) {
            PlayerScript player = obj.GetComponentInParent<PlayerScript>();
            SetOwner(player);
        }
    }

    void SetOwner(PlayerScript newOwner) {

        // The penalty applies only when the owner actually changes; the same owner tagging again
        // costs nothing. For example, if A holds the block with 10 points and B hits it, A drops
        // to 9.
        if(owner && owner != newOwner) {
            pvpManager.RemovePoints(owner, 1);
        }

        if(newOwner) {
            newOwner.actions.killed += OnPlayerKilled;
            ownerColor = newOwner.model.skin.MainColor;
            lightSprite.color = ownerColor;
            glowSprite.color = ownerColor;
            regionSprite.color = ownerColor;
            regionSprite.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);

        } else {
            lightSprite.color = Color.black;
            regionSprite.transform.DOScale(0f, 0.3f).SetEase(Ease.InBack);
            
        }

        owner = newOwner;

    }

    void Update() {
        isRegionConflicted = CheckRegion();

        // White marks a contested region and overrides the colour SetOwner set.
        regionSprite.color = isRegionConflicted ? Color.white : ownerColor;

        CheckStates();
        // timeToNextPoint starts at 0, so the first point comes on the first Active frame.
        // Conflicted frames award nothing but don't reset the timer.
        if(currentState == States.Active && territoryMode && timeToNextPoint < Time.time) {
            AwardPoint(owner);
        }
        
    }

    void AwardPoint(PlayerScript owner) {
        // The jitter is x in [-0.1, 0.1] and y in [0.1, 0.15], so the "+1" appears just above the
        // block.
        Vector3 additional = (Vector3.right * UnityEngine.Random.Range(-0.1f, 0.1f) + Vector3.up * UnityEngine.Random.Range(0.1f, 0.15f));
        AppManager.Gui.Floaty("+1", Pos + additional, 0.05f, ownerColor);

        timeToNextPoint = Time.time + pointInterval;
        pvpManager.AddPoints(owner, 1);
        StartCoroutine(_ShowGlow());
    }

    void CheckStates() {
        // If the block has no owner and is not disabled yet then set the state to Disabled
        if(owner == null && currentState != States.Disabled) {
            SetState(States.Disabled);

            // Else if we are currently not Conflicted but the region is conflcted lets update
        } else if(owner) {
            if(isRegionConflicted && currentState != States.Conflicted) {
                SetState(States.Conflicted);

                // Else if we are currently Conflicted but aren't anymore refresh
            } else if(!isRegionConflicted && currentState != States.Active) {
                SetState(States.Active);
            }
        }
    }

    /// <summary>
    /// Only the light's visibility depends on state; a conflict shows through the region colour
    /// instead.
    /// </summary>
    void SetState(States state) {
        currentState = state;
        switch(currentState) {
        case States.Disabled:
            lightSprite.gameObject.SetActive(false);
            break;
        case States.Active:
        case States.Conflicted:
            lightSprite.gameObject.SetActive(true);
            break;
        }
    }


    IEnumerator _ShowGlow() {
        glowSprite.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        glowSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// The region is conflicted when there is an owner and any other player's position lies inside
    /// regionBounds. Outside territory mode it is never conflicted.
    /// </summary>
    bool CheckRegion() {

        if(!territoryMode) return false;

        bool conflicted = false;
        if(owner != null) {
            foreach(PlayerScript p in AppManager.Players.instances) {
                if(p != owner) {
                    if(regionBounds.bounds.Contains(p.Pos)) {
                        conflicted = true;
                        break;
                    }
                }
            }
        }

        return conflicted;
    }
}
