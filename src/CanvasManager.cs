/*
 * Shows one canvas at a time by setting its CanvasGroup to visible and interactive and the others
 * to hidden. Start hides every listed canvas except the one named by CurrentCanvas. SwitchCanvas
 * hides the current canvas, shows the requested one and stores its name. Awake sets the static
 * reference that other scripts use to call it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CanvasManager : MonoBehaviour
{
    [SerializeField] private List<CanvasElement> canvasElements;
    [SerializeField] private string CurrentCanvas;
    public static CanvasManager canvasManager;
    public void SwitchCanvas(string canvasName)
    {
        SetActiveCanvas(canvasElements.Find(c => c.name == CurrentCanvas).canvas, false);
        SetActiveCanvas(canvasElements.Find(c => c.name == canvasName).canvas, true);
        CurrentCanvas = canvasName;
    }
    private void SetActiveCanvas(Canvas canvas, bool active)
    {
        // Each listed canvas needs a CanvasGroup; hiding sets alpha 0 and blocks no raycasts
        // instead of deactivating the object.
        CanvasGroup g = canvas.GetComponent<CanvasGroup>();
        g.alpha = active ? 1 : 0;
        g.interactable = active;
        g.blocksRaycasts = active;
    }
    private void Awake()
    {
        canvasManager = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        foreach (CanvasElement c in canvasElements)
        {
            SetActiveCanvas(c.canvas, c.name == CurrentCanvas);
        }
    }

    [System.Serializable]
    public struct CanvasElement
    {
        public Canvas canvas;
        public string name;
    }
}
