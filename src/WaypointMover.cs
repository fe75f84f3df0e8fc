/*
 * Carries a platform GameObject through a list of waypoint Transforms, pausing waitAtWaypointTime
 * at each waypoint. It uses Rigidbody2D.MovePosition when the platform has a body and moves the
 * transform directly when it doesn't. Start shares an optional random start index and reversal
 * from the master by RPC, places the platform on the chosen waypoint, and mirrors the list for
 * thereAndBack. FixedUpdate moves the platform only after startSpawn, only offline or on the
 * master, and only while platformToDestroy is missing or inactive. Buttons gate the movement, and
 * mode decides what happens past the last waypoint.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

public class WaypointMover : MonoBehaviour
{
    public float moveSpeed = 5f;
    public float waitAtWaypointTime = 1f;
    public GameObject platform;
    public GameObject platformToDestroy;
    public OnOffButton[] buttons;
    public bool moveWhilePressed;
    bool _moving = true;
    public List<Transform> myWaypoints;
    public MoveMode mode;
    public bool reverse;
    public bool randomReverse;
    public bool startAtRandomWP;

    PhotonView photonView;
    Rigidbody2D rb;
    Transform _transform;
    int _myWaypointIndex;
    float _moveTime;
    bool movingBack;
    bool startMove;
    /// <summary>
    /// Set once in Start from whether the platform has a Rigidbody2D; it chooses how Movement moves
    /// the platform.
    /// </summary>
    bool hasRb;

    private void Start()
    {
        photonView = GetComponent<PhotonView>();
        // platform must be assigned before Start, because its body and transform are read here.
        rb = platform.GetComponent<Rigidbody2D>();
        if (rb != null)
        {
            hasRb = true;
        }
        _transform = platform.transform;
        _moveTime = 0f;
        if (buttons.Length != 0)
        {
            _moving = false;
        }
        else
        {
            _moving = true;
        }
        if (startAtRandomWP)
        {
            // The integer Random.Range excludes its upper bound, so the result is any index from 0
            // to Count - 1.
            var wp = Random.Range(0, myWaypoints.Count);
            if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
            {
                photonView.RPC("SetRandomWP", RpcTarget.All, wp);
            }
            else
            {
                SetRandomWP(wp);
            }
        }
        if (!randomReverse)
        {
            if (reverse)
            {
                myWaypoints.Reverse();
            }
        }
        else
        {
            // Gives 0 or 1, and only 1 reverses the list; the master sends its roll, while other
            // clients use their own.
            var rand = Random.Range(0, 2);
            if (PhotonNetwork.IsConnected && PhotonNetwork.IsMasterClient)
            {
                photonView.RPC("SetRandomReverse", RpcTarget.All, rand);
            }
            else
            {
                SetRandomReverse(rand);
            }
        }
        // Runs after any reversal, so the return path mirrors the final order.
        SetThereAndBack();
    }
    /// <summary>
    /// Appends the list in reverse without repeating its last point, so A, B, C becomes A, B, C, B,
    /// A, and thereAndBack then stops at the end.
    /// </summary>
    void SetThereAndBack()
    {
        if (mode == MoveMode.thereAndBack)
        {
            var s = new List<Transform>();
            s.AddRange(myWaypoints);
            s.Reverse();
            for (int i = 0; i < s.Count; i++)
            {
                if (i != 0)
                {
                    myWaypoints.Add(s[i]);
                }
            }
        }
    }

    [PunRPC]
    void SetRandomWP(int i)
    {
        // Places the platform on the chosen waypoint right away, so it starts there instead of
        // moving to it.
        platform.transform.position = new Vector3(myWaypoints[i].transform.position.x, myWaypoints[i].transform.position.y, myWaypoints[i].transform.position.z);
        _myWaypointIndex = i;
    }

    [PunRPC]
    void SetRandomReverse(int i)
    {
        if (i == 1)
        {
            myWaypoints.Reverse();
        }
    }

    private void FixedUpdate()
    {
        // _transform is set only in Start, so this also prevents movement before setup.
        if (!startMove || _transform == null)
        {
            return;
        }

        if (PhotonNetwork.IsConnected && !PhotonNetwork.IsMasterClient)
        {
            return;
        }
        CheckButtons();
        if (Time.time >= _moveTime)
        {
            if ((platformToDestroy != null && !platformToDestroy.activeInHierarchy) || platformToDestroy == null)
            {
                Movement();
            }
        }
    }

    void Movement()
    {
        if (myWaypoints.Count != 0)
        {
            if (_moving)
            {
                // Each step covers at most moveSpeed * fixedDeltaTime without overshooting; for
                // example, 5 * 0.02 = 0.1 units.
                if (!hasRb)
                {
                    _transform.position = Vector3.MoveTowards(_transform.position, myWaypoints[_myWaypointIndex].position, moveSpeed * Time.fixedDeltaTime);
                }
                else
                {
                    rb.MovePosition(Vector2.MoveTowards(rb.position, myWaypoints[_myWaypointIndex].position, moveSpeed * Time.fixedDeltaTime));
                }
                // Arrival is measured from the transform; with a body, the transform reflects the
                // move only after physics runs, so arrival can be detected one step late.
                if (Vector3.Distance(myWaypoints[_myWaypointIndex].position, _transform.position) <= 0.1f)
                {
                    if (mode != MoveMode.pingPong)
                    {
                        _myWaypointIndex++;
                    }
                    else
                    {
                        if (movingBack)
                        {
                            _myWaypointIndex--;
                        }
                        else
                        {
                            _myWaypointIndex++;
                        }
                    }
                    // With waitAtWaypointTime 1, an arrival at Time.time 4.3 holds the platform
                    // until 5.3.
                    _moveTime = Time.time + waitAtWaypointTime;
                }
                if (mode != MoveMode.pingPong)
                {
                    if (_myWaypointIndex >= myWaypoints.Count)
                    {
                        if (mode == MoveMode.loop)
                        {
                            _myWaypointIndex = 0;
                        }
                        else if (mode == MoveMode.thereAndBack)
                        {
                            _myWaypointIndex = 0;
                            _moving = false;
                        }
                        else if (mode == MoveMode.thereAndTeleport)
                        {
                            _myWaypointIndex = 0;
                            // Moves the transform straight back to waypoint 0 and stops there,
                            // even when the platform has a body.
                            _transform.position = myWaypoints[_myWaypointIndex].position;
                            _moving = false;
                        }
                        else if (mode == MoveMode.thereAndDisable)
                        {
                            // Offline, the platform and this component are switched off; online,
                            // the master destroys this networked object for every client.
                            _moving = false;
                            if (!PhotonNetwork.IsConnected)
                            {
                                _transform.gameObject.SetActive(false);
                                this.enabled = false;
                            }
                            else
                            {
                                if (PhotonNetwork.IsMasterClient)
                                {
                                    PhotonNetwork.Destroy(gameObject);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (_myWaypointIndex >= myWaypoints.Count)
                    {
                        // Turns around at the ends without repeating an end point. With 4
                        // waypoints, passing index 3 turns back to 2, and passing below 0 turns
                        // forward to 1.
                        _myWaypointIndex = myWaypoints.Count - 2;
                        movingBack = true;
                    }
                    else if (_myWaypointIndex <= -1)
                    {
                        _myWaypointIndex = 1;
                        movingBack = false;
                    }
                }

            }
        }
    }

    /// <summary>
    /// sum is true if any button is on. With moveWhilePressed it sets _moving directly on every
    /// step; otherwise a press can only start movement.
    /// </summary>
    void CheckButtons()
    {
        bool sum = false;
        if (buttons.Length != 0)
        {
            foreach (var button in buttons)
            {
                if (button.isOn)
                {
                    sum = true;
                    break;
                }
                else
                {
                    sum = false;
                }
            }
        }
        if (moveWhilePressed)
        {
            _moving = sum;
        }
        else
        {
            if (sum)
            {
                _moving = true;
            }
        }
    }
    void OnStart()
    {
        startMove = true;
    }

    /// <summary>
    /// The listener exists only while the component is enabled, so a disabled mover misses
    /// startSpawn.
    /// </summary>
    private void OnEnable()
    {
        Messenger.AddListener("startSpawn", OnStart);
    }
    private void OnDisable()
    {
        Messenger.RemoveListener("startSpawn", OnStart);
    }
}
