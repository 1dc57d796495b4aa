/*
 * Turns a tap on the item centred in a swipe list into a buy prompt. In Normal state, a press and
 * release on that item's collider without the pointer moving disables swiping, punches the item's
 * buy and cancel buttons and enters Buy. In Buy state, a press on either button of that same item
 * turns swiping back on and returns to Normal.
 */
using UnityEngine;

public class ItemStore : MonoBehaviour {
    private enum Item {Normal, Buy};
    private Item MyState;
    public Swipe MySwipe;
    public SwipeControl MySwipeControl;
    private GameObject MyItem;
    private Vector3 MouseCurrentPos;
    void Update () {
        if(MyState == Item.Normal){
            if(Input.GetMouseButtonDown(0)){
                // The item is picked by the swipe control's current index, so the prompt targets
                // the item in focus.
                MyItem = MySwipe.objs[MySwipeControl.currentValue].gameObject;
                if(RaycastImpact(MyItem.collider))
                {
                    MouseCurrentPos = Input.mousePosition;
                }
            }
            if(Input.GetMouseButtonUp(0)){
                // Requiring the release at the press position tells a tap apart from a swipe drag,
                // and MouseCurrentPos is cleared after every release.
                if(RaycastImpact(MyItem.collider) && Input.mousePosition == MouseCurrentPos){
                    MySwipe.enabled = false;
                    MySwipeControl.enabled = false;
                    iTween.PunchScale(MyItem.transform.FindChild("btnBuy").gameObject, iTween.Hash("x", 0.15f, "y", 0.15f, "islocal", true));
                    iTween.PunchScale(MyItem.transform.FindChild("btnCancel").gameObject, iTween.Hash("x", 0.15f, "y", 0.15f, "islocal", true));
                    MyState = Item.Buy;
                }
                MouseCurrentPos = Vector3.zero;
            }
        }else if(MyState == Item.Buy){
            if(Input.GetMouseButtonDown(0)){ 
                Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition); 
                RaycastHit hit; 
                if (Physics.Raycast(ray, out hit, 20f)) {
                    if(hit.transform.name == "btnBuy" || hit.transform.name == "btnCancel"){
                        // Only buttons parented directly to the prompting item count, so buttons
                        // on neighbouring items are ignored.
                        if(hit.transform.parent == MyItem.transform){
                            iTween.PunchScale(hit.transform.gameObject, iTween.Hash("x", 0.15f, "y", 0.15f, "islocal", true));
                            MySwipe.enabled = true;
                            MySwipeControl.enabled = true;
                            MyState = Item.Normal;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Tests the pointer ray against the given collider alone, up to 20 units, so objects in front
    /// of it do not block the hit.
    /// </summary>
    bool RaycastImpact (Collider _Collider) {
        Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition); 
        RaycastHit hit;
        if(_Collider.Raycast(ray, out hit, 20f)){
            return true;
        }
        return false;
    }
}
