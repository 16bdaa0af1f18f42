/*
 * Lets an object be carried by the player and then thrown or dropped. PickUp parents it under the
 * player's first child, makes the body kinematic and shrinks its box collider. Throw undoes that
 * at once. Touching an Obstacle trigger while carried undoes it in the next FixedUpdate, which
 * also clears the player's heldObject.
 */
using UnityEngine;

public class Grabbable : MonoBehaviour {

    public float throwForce = 10;
    bool beingCarried = false;
    bool touched = false;

    void FixedUpdate() {
        if (beingCarried == true && touched == true) {
            GetComponent<Rigidbody>().isKinematic = false;
            transform.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);
            // The parent is the player's first child, so parent.parent is the player that was
            // passed to PickUp.
            transform.parent.parent.GetComponent<PlayerMovement>().heldObject = null;
            transform.parent = null;
            beingCarried = false;
            touched = false;
        }
    }

    public void PickUp(Transform player) {

        GetComponent<Rigidbody>().isKinematic = true;
        transform.parent = player.GetChild(0);
        beingCarried = true;
        transform.GetComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.1f);


    }

    public void Throw(Transform player) {

        GetComponent<Rigidbody>().isKinematic = false;
        transform.parent = null;
        beingCarried = false;
        GetComponent<Rigidbody>().AddForce(player.GetChild(0).forward * throwForce);
        transform.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);

    }

    private void OnTriggerEnter(Collider other) {
        if (other.tag == "Obstacle" && beingCarried == true) {
            touched = true;
        }
    }
}
