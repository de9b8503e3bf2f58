/*
 * Drives the player across the grid, moving continuously toward a target cell centre. Each time a
 * target is reached, the next cell is taken from the held input direction, else straight ahead,
 * else a random side turn. Stepping toward a cell that holds a landed box ends the run. While
 * dead, a press after a one-second delay resets PlayField, Star and the player's own state. Speed
 * grows with the score that Star increments, shooting spawns bullets along the current heading,
 * and OnGUI draws the score and a game-over message.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public GameObject BulletPrefab;

    private PlayField field;
    private Star star;
    /// <summary>
    /// The centre of the cell being walked toward; the heading can change only when this point is
    /// reached.
    /// </summary>
    private Vector3 target;

    private Vector3 MoveDirection;
    /// <summary>
    /// The heading requested by input, stored perpendicular to MoveDirection until it is applied at
    /// the next cell.
    /// </summary>
    private Vector3 ControlDirection;

    private bool IsDead;

    private float speed;
    private float walkTimer;
    private float restartTimer;

    public int score = 0;

    // Start is called before the first frame update
    private void Start()
    {
        field = FindObjectOfType<PlayField>();
        star = FindObjectOfType<Star>();
        transform.position = new Vector3(0, 0, 0);
        target = new Vector3(0, 0, 1);
        ControlDirection = new Vector3(0, 0, 1);
        MoveDirection = new Vector3(0, 0, 1);
        speed = 4.0f;
        restartTimer = 1.0f;

        score = 0;
        IsDead = false;
    }

    // Update is called once per frame
    private void Update()
    {
        if (IsDead)
        {
            restartTimer -= Time.deltaTime;
            if (restartTimer <= 0.0f)
            {
                // Space is tested as held here rather than freshly pressed, so keeping it down
                // restarts as soon as the delay ends.
                if (Input.GetMouseButtonDown(0) || Input.GetKey(KeyCode.Space) || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
                {
                    // The field reset runs before Star.restart; in the other order the grid reset
                    // would overwrite the new star cell with 1.
                    field.restart();
                    star.restart();
                    transform.position = new Vector3(0, 0, 0);
                    target = new Vector3(0, 0, 1);
                    ControlDirection = new Vector3(0, 0, 1);
                    MoveDirection = new Vector3(0, 0, 1);
                    speed = 4.0f;
                    restartTimer = 1.0f;

                    score = 0;
                    IsDead = false;
                }
            }

            return;
        }

        // For example, score 10 gives 5.6 units per second.
        speed = 4.0f + score * 0.16f;

        // walkTimer only feeds the vertical bob applied after movement.
        walkTimer += speed * Time.deltaTime;


        Vector3 tempDirection = Vector3.zero;
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            tempDirection += Vector3.forward;
        }

        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            tempDirection += Vector3.back;
        }

        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            tempDirection += Vector3.left;
        }

        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            tempDirection += Vector3.right;
        }

        // Removes the part of the input that lies along the current heading, so only perpendicular
        // turns are stored. Heading +z with W and D held leaves +x; S alone cancels to zero, so
        // the player cannot reverse.
        tempDirection -= MoveDirection * Vector3.Dot(tempDirection, MoveDirection);
        if (tempDirection.sqrMagnitude > 0.01f)
        {
            ControlDirection = tempDirection.normalized;
        }
        // The bob height is cleared before stepping, so distances to the y = 0 target are purely
        // horizontal.
        transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);

        float distance = Time.deltaTime * speed;

        // Spends this frame's travel distance across as many cell centres as it reaches, capped at
        // 40 steps, and stops early on death.
        for (int j = 0; distance > 0.00001f && IsDead == false && j < 40; ++j)
        {
            float magnitude = (target - transform.position).magnitude;

            if (magnitude > distance)
            {
                transform.position += (target - transform.position).normalized * distance;
                distance = 0.0f;
            }
            else
            {
                transform.position = target;
                distance -= magnitude;
                target = transform.position + ControlDirection;

                if (!field.AllowMovement((int)target.x, (int)target.z))
                {
                    //can't move in wished direction
                    target = transform.position + MoveDirection;

                    if (!field.AllowMovement((int)target.x, (int)target.z))
                    {
                        //can't continue, try anything

                        Vector3 tempDir = new Vector3(-MoveDirection.z, 0.0f, MoveDirection.x);
                        // Picks one of the two perpendicular sides at random; if that side is
                        // blocked, the opposite side is taken.
                        if (Random.Range(0.0f, 1.0f) > 0.5f)
                        {
                            tempDir = -tempDir;
                        }

                        target = transform.position + tempDir;

                        if (!field.AllowMovement((int)target.x, (int)target.z))
                        {
                            target = transform.position - tempDir;
                        }
                    }
                }

                // Only landed boxes (cell 3) end the run; a box still falling over the target cell
                // is ignored.
                if (field.IsBox((int)target.x, (int)target.z))
                {
                    IsDead = true;
                }

                MoveDirection = (target - transform.position).normalized;
                // The queued turn is consumed at every cell, so it has to be held again, or
                // pressed again, for the next one.
                ControlDirection = MoveDirection;

                Quaternion lookRotation = new Quaternion();
                lookRotation.SetLookRotation(MoveDirection, Vector3.up);
                transform.rotation = lookRotation;
            }
        }
        // Bob of at most 0.1 units: walkTimer 0.39 gives sin(1.56), about 1, so the height is
        // about 0.1.
        transform.position = new Vector3(transform.position.x, 0.1f * Mathf.Abs(Mathf.Sin(walkTimer * 4.0f)), transform.position.z);


        if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyDown(KeyCode.RightControl))
        {
            // The bullet starts 0.2 below the bobbing position, with the player's rotation, so it
            // flies along the current heading.
            Instantiate(BulletPrefab, transform.position - Vector3.up * 0.2f, transform.rotation);
        }

    }

    private void OnGUI()
    {
        // Each label is drawn twice: a translucent black copy as a shadow, then a white copy one
        // pixel higher.
        GUIStyle style = new GUIStyle();
        style.fontSize = 32;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.0f, 0.25f);
        GUI.Label(new Rect(40, 40, 140, 24), "Score: " + score, style);
        style.normal.textColor = Color.white;
        GUI.Label(new Rect(40, 39, 140, 24), "Score: " + score, style);

        if (IsDead)
        {
            GUIStyle style2 = new GUIStyle();
            style2.fontSize = 32;
            style2.normal.textColor = new Color(0.0f, 0.0f, 0.0f, 0.25f);
            style2.alignment = TextAnchor.LowerCenter;
            // The 140-pixel rect is shifted left by half its width to centre it horizontally.
            GUI.Label(new Rect(Camera.main.pixelWidth / 2 - 70, Camera.main.pixelHeight / 2 - 24, 140, 24), "Game Over!", style2);
            style2.normal.textColor = Color.white;
            GUI.Label(new Rect(Camera.main.pixelWidth / 2 - 70, Camera.main.pixelHeight / 2 - 24 - 1, 140, 24), "Game Over!", style2);
        }
    }
}
