/*
 * Holds inspector lists of fly graphics and fly objects; Start and Update are empty, and the
 * nested structs have only private fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlyGameManager : MonoBehaviour
{
    [SerializeField] private List<FlyGfx> FlyGfxes;
    [SerializeField] private List<GameObject> Flies;
    void Start()
    {

    }
    void Update()
    {

    }
    private struct Fly
    {
        private GameObject gameObject;
    }
    private struct FlyGfx
    {
        private Color stainColor;
        private Sprite icon;
        private bool inUse;
    }
}
