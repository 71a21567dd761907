/*
 * Holds inspector-assigned TextMeshPro fonts, plain and stroked, each with a Cyrillic variant.
 */
using UnityEngine;
using TMPro;

public class AppFonts : MonoBehaviour
{
    public TextMeshProFont normal;
    public TextMeshProFont normalCyrillic;
    public TextMeshProFont stroked;
    public TextMeshProFont strokedCyrillic;
}
