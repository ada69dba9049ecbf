/*
 * Holds per-piece state for a networked board piece: a movement allowance, a saved origin pose and
 * the tile it stands on. A mouse click hands the occupied tile to GameManager.TileAction, so
 * SetOccupying must run first for the click to carry a tile. A hard hit on another piece during
 * the local player's turn copies that piece's saved origin position and sets its rotation.
 */
using FishNet.Object;
using FishNet.Connection;
using GameKit.Dependencies.Utilities;
using UnityEngine;
using System;


public class GamePiece : NetworkBehaviour
{
    [SerializeField]
    private int max_movement = 6;

    private Animator animator;
    private CharacterController character;
    public int playerTeam = 0;

    private Vector3 _originPos = Vector3.zero;
    private Quaternion _originRot = Quaternion.identity;
    private GamePiece _collided = null;
    private Tile _occupying = null;

    // Start is called before the first frame update
	void Start()
    {
        
    }

    public override void Awake() {
        animator = GetComponent<Animator>();
        character = GetComponent<CharacterController>();
    }

	  // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter(Collision collisionInfo) {
        // All three checks must pass; _collided is filled only when the other object has a
        // GamePiece, and the turn check is given the lobby count.
        if (collisionInfo.relativeVelocity.magnitude > 5f && collisionInfo.gameObject.TryGetComponent<GamePiece>(out _collided) && GameManager.IsMyTurn(MainMenuManager.GetLobbyCount())) {
            _originPos = _collided.GetOriginPosition();
            _collided.transform.rotation = new Quaternion(180f, 0f, 0f, 0f);
        }
    }

    private void OnMouseDown() {
        GameManager.TileAction(_occupying);
    }

    public int RandomizeMovement(float min, float max) {
        // Floors the float from Random.Range and stores it as the new allowance, e.g. min 1, max 7
        // and a draw of 4.8 give 4.
        int movement = (int)Math.Floor(UnityEngine.Random.Range(min, max));
        max_movement = movement;
        Debug.Log(movement);
        return movement;
    }

    public int GetMovement() {
        return max_movement;
    }

    public void SaveOrigin() {
        _originRot = transform.GetRotation(false);
        _originPos = transform.GetPosition(false);
    }

    public Quaternion GetOriginRotation() {
        return _originRot;
    }

    public Vector3 GetOriginPosition() {
        return _originPos;
    }

    public void SetOccupying(Tile inTile) {
        _occupying = inTile;
    }

    public Tile GetOccupying() {
        return _occupying;
    }
}
