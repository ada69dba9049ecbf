/*
 * Slides a UI panel between its start position and a point 120 units higher, toggled by its button
 * and also raised while the mouse is over it; cards join it by reparenting.
 */
using UnityEngine;
using UnityEngine.UI;
using GameKit.Dependencies.Utilities;


public class Inventory : MonoBehaviour
{
    
    private Vector3 _origin;
    private Vector3 _focused;
    private Button _button;

    private bool isFocused;

    private void Awake() {
        _origin = transform.position;
        // Origin is captured once in Awake, so both positions stay fixed even if the panel later
        // moves.
        _focused = _origin + new Vector3(0, 120f);
        _button = GetComponent<Button>();
        _button.onClick.AddListener(ToggleView);
    }

    void Update()
    {
        
    }

    void ToggleView() {
        Debug.Log("MouseEnter");
        if (isFocused == true) {
            isFocused = false;
            transform.SetPosition(false, _origin);
        } else {
            isFocused = true;
            transform.SetPosition(false, _focused);
        }

    }

    void OnMouseEnter() {
        transform.SetPosition(false, _focused);
    }


    void OnMouseExit() {
        transform.SetPosition(false, _origin);
    }

    public void AddCard(Card card) {
        card.transform.SetParent(transform);
    }
}
