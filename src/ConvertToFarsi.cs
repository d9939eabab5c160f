/*
 * Rewrites the attached TextMeshPro text once at start through Fa.faConvert.
 */
using UnityEngine;
using TMPro;

public class ConvertToFarsi : MonoBehaviour
{
    void Start()
    {
        TextMeshProUGUI _m = GetComponent<TextMeshProUGUI>();

        _m.text = System.Collections.Fa.faConvert(_m.text);


    }
}
