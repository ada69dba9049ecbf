/*
 * Drives the locally owned player: on client start it takes the main camera as a child, wires the
 * start and draw buttons and registers with the main menu, while copies owned by others disable
 * this component. Holding the middle mouse button rotates the player with mouse movement and
 * passes the turn label to GameManager. The start button builds the board and hides itself; the
 * draw button asks GameManager to draw a card, which can come back through AddCardToHand into the
 * child inventory.
 */
using FishNet.Object;
using UnityEngine;
using UnityEngine.UI;
using TMPro;



public class PlayerController : NetworkBehaviour
{
    private Camera playerCamera;
    [SerializeField]
    private float camSpeed = 0;
    [SerializeField]
    private TextMeshProUGUI turn_text;
    [SerializeField]
    public Button exit_button;

    [SerializeField]
    public Button start_button;

    [SerializeField]
    public Button drawCard_button;
    private CharacterController characterController;
    private Vector3 moveDirection = Vector3.zero;

    private bool middleClicked = false;

    private float rot_x = 0f;
    private float rot_y = 0f;

    private Inventory _inventory;
    

    public override void OnStartClient() {
        base.OnStartClient();
        if (base.IsOwner) {
            playerCamera = Camera.main;

            var canvas = GetComponentInChildren<Canvas>();
            canvas.worldCamera = Camera.main;

            playerCamera.transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z);
            playerCamera.transform.rotation = transform.rotation;
            rot_x = transform.rotation.eulerAngles.x;
            rot_y = transform.rotation.eulerAngles.y;

            playerCamera.transform.SetParent(this.transform);

            start_button.onClick.AddListener(HandleStartButton);
            // Listeners on one button run in the order added, so the board is generated before
            // GameManager.BuildDeckCall.
            start_button.onClick.AddListener(GameManager.BuildDeckCall);

            drawCard_button.onClick.AddListener(HandleDrawButton);
            MainMenuManager.SetPlayerController(this);
            _inventory = GetComponentInChildren<Inventory>();
        } else {
            // Disabling here stops Update and LateUpdate on copies owned by other clients, so only
            // the owner's input turns the player.
            gameObject.GetComponent<PlayerController>().enabled = false;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        characterController = GetComponent<CharacterController>();
    }

	// Update is called once per frame
    void Update()
    {

        transform.TransformDirection(Vector3.forward);
        transform.TransformDirection(Vector3.right);

        if (Input.GetMouseButtonDown(2)) {
            middleClicked = true;
        }
        if (Input.GetMouseButtonUp(2)) {
            middleClicked = false;
        }

    }//end Update

    void LateUpdate() {
        if (middleClicked) {
            GameManager.SetGameText(turn_text);
            // Each axis unit turns 2 degrees and the angles accumulate without clamping, e.g.
            // rot_x 10 with Mouse Y 3 gives 16.
            rot_x += Input.GetAxis("Mouse Y") * 2f;
            rot_y -= Input.GetAxis("Mouse X") * 2f;

            Quaternion rotation = Quaternion.Euler(rot_x, rot_y, 0f);
            transform.rotation = rotation;


        }
    }

    void HandleStartButton() {
        Debug.Log("Start pressed");
        Board b = FindObjectOfType<Board>();
        Debug.Log(string.Format("Found: {0}", b));
        b.GenerateBoard();


        start_button.gameObject.SetActive(false);
    }



    void HandleDrawButton() {
        Debug.Log("Draw pressed");
        
        Debug.Log("Found: ");

        GameManager.DrawCard(this);
    }

    public void AddCardToHand(Card card) {
        _inventory.AddCard(card);
    }


}
