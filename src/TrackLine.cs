/*
 * Progress-bar minimap. Start gives each car a marker on this bar and stores it in car.minimap:
 * the main car reuses `main`, and each other car gets a clone of `chars`. Update then places every
 * marker along the line from `left` to `right`, in proportion to how far that car has travelled
 * along the path.
 */
using UnityEngine;

public class TrackLine : MonoBehaviour
{
    [SerializeField] Transform left;
    [SerializeField] Transform right;
    [SerializeField] Transform main;
    [SerializeField] GameObject chars;

    void Start()
    {
        // Relies on GM.cars and GM.mainCar being set before this Start runs; Update also relies on
        // every car's minimap having been assigned here.
        for (int i = 0; i < GM.cars.Length; i++)
        {
            var car = GM.cars[i];

            GameObject ob;
            if (car == GM.mainCar)
                ob = main.gameObject;
            else
            {
                ob = (GameObject)Instantiate(chars);
                ob.transform.SetParent(transform, false);
                ob.transform.localScale = Vector3.one;
            }
            // Multiplying by 0 leaves just left.position, so every marker starts at the left end
            // of the bar.
            ob.transform.position = (right.position - left.position) * 0 + left.position;
            car.minimap = ob.transform;
        }

    }

    void Update()
    {
        for (int i = 0; i < GM.cars.Length; i++)
        {
            var car = GM.cars[i];
            // car.distance / GM.pathDistance gives the fraction of the bar; half the path puts the
            // marker midway.
            car.minimap.position = (right.position - left.position) * (car.distance / GM.pathDistance) + left.position;
        }
    }
}
