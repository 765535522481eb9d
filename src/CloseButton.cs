/*
 * Passes a mouse press on to the Ad given by Init.
 */
using UnityEngine;

public class CloseButton : MonoBehaviour
{
    private Ad ad;

    public void Init(Ad ad)
    {
        this.ad = ad;
    }

    private void OnMouseDown()
    {
        ad.CloseButtonPressed();
    }
}
