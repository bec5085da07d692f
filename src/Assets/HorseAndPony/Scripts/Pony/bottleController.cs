/*
 * Holds a bottle that attaches to a pony's mouth and moves water from its own amount into that
 * pony's state. A mouth trigger sets owner, and a later mouse release calls bottleConnect. That
 * call removes the Rigidbody2D, records connectTime and shows the mouth mask. Update then runs
 * bottleUpdate each frame until the bottle is empty or drinkStopTimer runs out. bottleDisconnect
 * hides the mask, clears owner and socket, and restores physics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class bottleController : MonoBehaviour
{
    public ponyController owner;
    public Transform connectedSocket;
    /// <summary>
    /// Time.time of the last connect; isSucking compares against it, so for drinkStopTimer seconds
    /// afterwards no new owner is picked up and no reconnect happens.
    /// </summary>
    private float connectTime;
    private float amount = 50;

    private Rigidbody2D RB2D;
    public float maxAmount = 50;
    public bool isBottle = true;
    public float drinkStopTimer = 5f;
    public float drinkPerTick = 0.05f;

    void Start () {
        if( SceneManager.GetActiveScene().name == "TestMapStreet") {
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
            transform.localScale = new Vector3(0.33f, 0.33f, 0.33f);
        } else {
            transform.position = new Vector3(transform.position.x, transform.position.y, 10.3f);
            transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
        }

    }

    public void bottleConnect(){
        Debug.Log("Bottle Conntected. Amount: " + amount);
        if(amount == 0){
            bottleDisconnect();
            return;
        }
        // Without the body removed, physics would keep moving the bottle off the mount point it
        // follows.
        if(RB2D != null) Destroy(RB2D);
        connectTime = Time.time;
        // Only a non-null connectedSocket lets bottleUpdate follow the mouth and drink.
        connectedSocket = owner.transform.Find("Body/Body Layer/Head/Head Layer/Mouth Base/Bottle Mount Point");
        owner.transform.Find("Body/Body Layer/Head/Head Layer/Mouth Base/Mouth/Mouth Mask").GetComponent<SpriteMask>().enabled = true;
    }
    public void bottleUpdate(){
        if(owner != null && connectedSocket != null) {
            transform.position = connectedSocket.transform.position;
            transform.rotation = connectedSocket.transform.rotation;
            if(isBottle) {
                if(amount == 0){
                    bottleDisconnect();
                } else {
                    // At 0.05 per frame a full bottle of 50 lasts 1000 frames; water is capped at
                    // 100.
                    owner.currentPonyState.waterValue = Mathf.Clamp(owner.currentPonyState.waterValue + drinkPerTick, 0, 100);
                    amount = Mathf.Clamp(amount - drinkPerTick, 0, maxAmount);
                }
            }
            if(!isSucking()) {
                bottleDisconnect();
            }
        }
    }

    public void bottleDisconnect() {
        Debug.Log("Bottle Disconntected. Amount: " + amount);
        owner.transform.Find("Body/Body Layer/Head/Head Layer/Mouth Base/Mouth/Mouth Mask").GetComponent<SpriteMask>().enabled = false;
        owner = null;
        connectedSocket = null;
        if(transform.GetComponent<Rigidbody2D>() == null) RB2D = gameObject.AddComponent<Rigidbody2D>();
    }

    bool isSucking() {
        return Time.time < connectTime + drinkStopTimer;
    }

    void OnMouseUp() {
        if(!isSucking())
        if(owner != null) {
            bottleConnect();
        }
    }

    void OnTriggerEnter2D(Collider2D collision) {
        if(collision.gameObject.tag == "Mouth") {
            if(!isSucking()) {
                // The mouth collider sits six levels below the object holding ponyController, so
                // changing the rig depth breaks this lookup.
                owner = collision.transform.parent.parent.parent.parent.parent.parent.GetComponent<ponyController>();
            }
        }
    }

    void Update() {
        bottleUpdate();
    }
}
