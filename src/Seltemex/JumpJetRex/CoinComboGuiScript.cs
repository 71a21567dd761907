/*
 * Corner display of player one's coin combo, polled each frame. A nonzero bonus that differs from
 * the last frame pops in text reading the multiplier, bonus plus one, coloured and scaled by
 * bonus; at bonus 3 particles show and the text shakes endlessly. When the bonus falls back to 0
 * the text shrinks away and the shake stops.
 */
using DG.Tweening;
using TMPro;
using Seltemex.JumpJetRex.Player;
using Seltemex.Libs;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
  public class CoinComboGuiScript : GameBehavior
  {
    public Color Color2x;
    public Color Color3x;
    public Color Color4x;
    public Transform particles;
    public TextMeshPro cornerText;
    public TextMeshPro floatyText;
    int prevBonus;
    Color[] colors;
    Tweener cornerTweenIn;
    Tweener cornerTweenOut;
    Tweener shakeTween;

	void Start()
  {
    particles.gameObject.SetActive(false);
    // Indexed by bonus, so entries 0 and 1 share Color2x and bonus must stay within 0 to 3; alpha
    // is forced to 1.
    colors = new Color[]
    {
      new Color(Color2x.r, Color2x.g, Color2x.b, 1),
      new Color(Color2x.r, Color2x.g, Color2x.b, 1),
      new Color(Color3x.r, Color3x.g, Color3x.b, 1),
      new Color(Color4x.r, Color4x.g, Color4x.b, 1),
    };

    cornerText.gameObject.SetActive(false);

    cornerTweenOut = cornerText.transform.DOScale(new Vector3(0,0,1f), 0.25f).SetEase(Ease.InBack).OnComplete(() => cornerText.gameObject.SetActive(false)).Pause();
  }

  void Update()
  {
    PlayerScript player = GameManager.player1;
    int bonus = player.model.CurrentCoinBonus;

    if(bonus == 3)
    {
      particles.gameObject.SetActive(true);
    }
    else
    {
      particles.gameObject.SetActive(false);
    }
    
    if (bonus > 0 && bonus != prevBonus)
    {
      // Scale grows 0.1 per level: bonus 1 gives 0.9, bonus 3 gives 1.1.
      Vector3 targetScale = new Vector3(0.8f + 0.1f * bonus, 0.8f + 0.1f * bonus, 1);
      cornerText.gameObject.SetActive(true);
      cornerText.transform.localScale = new Vector3(0, 0, 1);
      cornerText.transform.DOScale(targetScale, 0.5f).SetEase(Ease.OutBounce);
      if (bonus == 3)
      {
        // Loops of -1 repeat forever; each update snaps the shaken position to the pixel grid.
        shakeTween = cornerText.transform.DOShakePosition(100, 0.025f, 2, 50).SetLoops(-1).OnUpdate(() => cornerText.transform.position = cornerText.transform.position.SnapXY());
      }
    }
    else if(bonus == 0 && prevBonus > 0)
    {
      cornerText.transform.DOScale(Vector2.zero, 0.25f).SetEase(Ease.InBack).OnComplete(() => cornerText.gameObject.SetActive(false));
      shakeTween.Kill();
    }

    if(bonus > 0 && prevBonus != bonus)
    {
      cornerText.color = colors[bonus];
      // Example: bonus 2 shows 3x in Color3x.
      cornerText.text = (bonus+1) + "<size=-.1>x</size>";
    }

    prevBonus = bonus;
  }
  }
}
