/*
 * Makes every child transparent, then fades the children in one at a time in child order, each
 * shown for about two seconds. With three children the order is 0, 1, 2, 0, and at least one child
 * is needed.
 */
using UnityEngine;

public class MerryChrismas : MonoBehaviour {
    int index = 0;
	void Awake () {
        foreach(Transform i in transform){
            Color c = i.renderer.material.color;
            i.renderer.material.color = new Color(c.r,c.g,c.b,0);
        }
        Sequency();
	}

    void Sequency(){
        GameObject next = transform.GetChild(index).gameObject;
        iTween.ColorTo(next, iTween.Hash ("a",1, "time",0.25f));
        iTween.ColorTo(next, iTween.Hash ("a",0, "time",0.25f, "delay", 1.75f));

        index++;
        if(index.Equals(transform.childCount)){
            index = 0;
        }
        Invoke("Sequency",2);
	}
}
