/*
 * Shows an echo object for a UI element while it is the EventSystem's selected object, or when the
 * pointer enters it. Start caches the AwakeEcho components on the echo's children. Each frame,
 * Update compares the selected object's name with this object's name and enables or disables the
 * echo together with those components.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIEcho : MonoBehaviour, IPointerEnterHandler, ISelectHandler
{

	public GameObject echo;

    private AwakeEcho[] echos;
    private GameObject currentSelected;
    private UIManager ui;

    private void Start()
    {
        // Expects the UIManager on this object's grandparent.
        ui = transform.parent.parent.GetComponent<UIManager>();
        echos = new AwakeEcho[echo.transform.childCount];
        for (int i = 0; i < echo.transform.childCount; i++)
        {
            echos[i] = echo.transform.GetChild(i).GetComponent<AwakeEcho>();
        }
    }

    private void Update()
    {
        this.currentSelected = ui.es.currentSelectedGameObject;
        // When nothing is selected, the echo keeps whatever state it last had.
        if (this.currentSelected)
        {
            // The match is by name, so elements with equal names light up together.
            if (this.currentSelected.name == transform.name)
            {
                this.echo.SetActive(true);
                for (int i = 0; i < echos.Length; i++)
                {
                    echos[i].enabled = true;
                }
            }
            else
            {
                this.echo.SetActive(false);
                for (int i = 0; i < echos.Length; i++)
                {
                    echos[i].enabled = false;
                }
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

        // Hover turns the echo on, but the next Update turns it off if another element is
        // selected.
        this.echo.SetActive(true);
        for (int i = 0; i < echos.Length; i++)
        {
            echos[i].enabled = true;
        }
    }

    public void OnSelect(BaseEventData eventData)
    {

    }
}
