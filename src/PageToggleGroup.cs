/*
 * Shows one page per toggle: the page at each index is active exactly while the toggle at the same
 * index is on. It re-evaluates on start and on every toggle change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ToggleGroup))]
public class PageToggleGroup : MonoBehaviour
{
    public GameObject[] pages;

    private Toggle[] toggles;

    // Use this for initialization
    void Start()
    {
        // Toggles are paired with pages by their order in the hierarchy; pages beyond the toggle
        // count are never touched.
        toggles = GetComponentsInChildren<Toggle>();

        foreach (Toggle t in toggles)
        {
            t.onValueChanged.AddListener(HandleToggleChanged);
        }
        
        UpdatePages();
    }

    void HandleToggleChanged(bool isOn)
    {
        UpdatePages();
    }

    void UpdatePages()
    {
        // turn pages on and off
        for (int i=0; i<pages.Length; i++)
        {
            if (i >= toggles.Length) { break; }
            pages[i].SetActive(toggles[i].isOn);
        }
    }
}
