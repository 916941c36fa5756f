/*
 * Runs the game: on a shrinking timer it spawns balls at the top or bottom edge, heading toward
 * the center. Each ball that hits raises the static count for its color. Every frame the
 * background's y is set from the difference between those counts, and crossing ±yBackgroundLimit
 * sets the static endGame flag. That flag makes all balls die and swaps yinYang for its death
 * object. Horizontal input moves yinYang within ±xLimit and moves the background the opposite way
 * at half the rate.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
    public GameObject yinYang;
    public GameObject yinYangDeath;
    public GameObject background;
    public GameObject ballB;
    public GameObject ballN;

    /// <summary>
    /// These counts are written by Ball on each hit and read here to place the background.
    /// </summary>
    public static int ballBCount;
    public static int ballNCount;
    public static bool endGame;
    /// <summary>
    /// Spawn height. Ball also uses it to cull at twice this value.
    /// </summary>
    public static int yLimit;

    // Speeds
    private float yinYangSpeed = 2f;
    /// <summary>
    /// Multiplier on the count difference. It grows by 1 per spawn and caps at 17, so it goes 5, 6,
    /// … 17 after 12 spawns.
    /// </summary>
    private float bgYSpeed = 5f;
    /// <summary>
    /// The background shifts at half of yinYang's horizontal step, in the opposite direction.
    /// </summary>
    private float bgSpeedFactor = 0.5f;
    private float bgYSpeedLimit = 17f;
    private float bgYSpeedAdd = 1f;

    // Size
    private int xLimit = 60;
    public int yBackgroundLimit = 130;

    // Ball sequence
    private float colorBallMod = 25f; // This can NEVER BE 0
    private float colorBallModInc = 1f;
    /// <summary>
    /// Per spawn, ball speed rises 0.01 with no cap, and the period falls 0.01 until it reaches the
    /// 0.4 floor after about 60 spawns.
    /// </summary>
    private float ballSpeedAdd = 0.01f;
    private float ballPeriodAdd = 0.01f;
    private float ballSpeed = 0.7f;
    private float ballPeriod = 1f;
    private float ballPeriodLimit = 0.4f;
    /// <summary>
    /// This starts at 0, so the first ball spawns on the first frame where Time.time is above 0.
    /// </summary>
    private float nextBallActionTime;

    public enum BallColor {
        B,
        N
    };

    public AudioClip deadAudioClip;
    public AudioClip startAudioClip;
    private AudioSource audioSource;

    // Start is called before the first frame update
    void Start() {
        audioSource = GetComponent<AudioSource>();

        audioSource.PlayOneShot(startAudioClip, 0.7F);
        // These statics keep their values from a previous run unless they are reset here.
        ballBCount = 0;
        ballNCount = 0;
        endGame = false;
        yLimit = 90;

        // Ball and yinYang movement is per frame, so the frame rate sets their real speed.
        Application.targetFrameRate = 60;
        yinYangDeath.GetComponent<Animator>().enabled = false;
    }

    // Update is called once per frame
    void Update() {
        if (!endGame) {

            // Ball Counter
            if (Time.time > nextBallActionTime) {
                bgYSpeed += bgYSpeedAdd;
                if (bgYSpeed > bgYSpeedLimit) {
                    bgYSpeed = bgYSpeedLimit;
                }

                ballSpeed += ballSpeedAdd;
                ballPeriod -= ballPeriodAdd;
                if (ballPeriod <= ballPeriodLimit) {
                    ballPeriod = ballPeriodLimit;
                }

                // The next spawn waits for the period that was just shortened.
                nextBallActionTime = Time.time+ballPeriod;

                // With ySide 1 the ball spawns at +yLimit with negative speed, so it falls. With
                // -1 it starts at the bottom and rises.
                int ySide = 1;
                if (Random.value > 0.5f) {
                    ySide = -1;
                }

                // A dirty way to add color diversity
                GameObject ballCKind = ballB;
                BallColor ballC = BallColor.B;
                // PingPong sweeps 0 to 25 and back every 50 s, and the random value lies in [-1,
                // 26]. At a PingPong of 0 an N ball has a 26/27 chance, and at 25 only 1/27, so
                // the color mix drifts over time.
                if (Random.Range(-colorBallModInc, colorBallMod + colorBallModInc) > Mathf.PingPong(Time.time, colorBallMod)) {
                    ballCKind = ballN;
                    ballC = BallColor.N;
                }

                GameObject tball = Instantiate(ballCKind, new Vector3(Random.Range(xLimit, -xLimit), yLimit * ySide, 0), Quaternion.identity);
                tball.GetComponent<Ball>().speed = ballSpeed * -ySide;
                tball.GetComponent<Ball>().ballColor = ballC;
            }

            // Update background position
            background.transform.position = new Vector3(background.transform.position.x, (ballNCount - ballBCount) * bgYSpeed, 0f);

            // End the game conditions
            if (background.transform.position.y > yBackgroundLimit) {
                background.transform.position = new Vector3(background.transform.position.x, yBackgroundLimit, 0f);
                endGame = true;
                EndAnimation();
            } else if (background.transform.position.y < -yBackgroundLimit) {
                endGame = true;
                EndAnimation();
                background.transform.position = new Vector3(background.transform.position.x, -yBackgroundLimit, 0f);
            }


            // Update horizontal axis of both background and yinyang
            if (Input.GetAxis("Horizontal") != 0) {
                
                // The step scales with how far the axis is pushed. An axis value of 0.5 moves
                // yinYang 1 unit and the background 0.5 units.
                float abs = yinYangSpeed * Mathf.Abs(Input.GetAxis("Horizontal"));

                if (Input.GetAxis("Horizontal") >= 0) {
                    // At the edge both objects are pinned, which keeps the background at -0.5
                    // times yinYang's x. This also resets yinYang's y and z to 0.
                    if (yinYang.transform.position.x + abs > xLimit) {
                        yinYang.transform.position = new Vector3(xLimit, 0f, 0f);
                        background.transform.position = new Vector3(-xLimit * bgSpeedFactor, background.transform.position.y, 0f);
                    } else {
                        yinYang.transform.position = new Vector3(yinYang.transform.position.x + abs, 0f, 0f);

                        background.transform.position = new Vector3(background.transform.position.x - abs * bgSpeedFactor, background.transform.position.y, 0f);
                    }
                } else {
                    if (yinYang.transform.position.x - abs < -xLimit) {
                        yinYang.transform.position = new Vector3(-xLimit, 0f, 0f);

                        background.transform.position = new Vector3(xLimit * bgSpeedFactor, background.transform.position.y, 0f);
                    } else {
                        yinYang.transform.position = new Vector3(yinYang.transform.position.x - abs, 0f, 0f);

                        background.transform.position = new Vector3(background.transform.position.x + abs * bgSpeedFactor, background.transform.position.y, 0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows and animates the death object at yinYang's last position, then destroys yinYang. It
    /// runs once, because endGame stops the calling block.
    /// </summary>
    private void EndAnimation() {
        yinYangDeath.GetComponent<Renderer>().enabled = true;
        yinYangDeath.GetComponent<Animator>().enabled = true;
        yinYangDeath.transform.position = yinYang.transform.position;
        Destroy(yinYang);

        audioSource.PlayOneShot(deadAudioClip, 0.7F);
    }
}
