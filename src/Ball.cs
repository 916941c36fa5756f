/*
 * Moves a spawned ball vertically each frame until it touches the object tagged YinYang or the
 * game ends, then plays its death animation and removes itself. A hit adds one to GameController's
 * static counter for the ball's color, which drives the background offset.
 */
using UnityEngine;

public class Ball : MonoBehaviour {
    public AudioClip impact;
    private AudioSource audioSource;
    public float speed;
    public GameController.BallColor ballColor;
    private bool isDeath;

    void Start() {
        audioSource = GetComponent<AudioSource>();
        GetComponent<Animator>().enabled = false;
    }

    void Update () {
        if (!isDeath) {
            // The speed is applied per frame, not scaled by time. The spawner sets its sign so the
            // ball heads toward the center.
            transform.position = new Vector3(transform.position.x, transform.position.y + speed, 0f);
        }

        // Balls spawn at ±yLimit, so ±2·yLimit is only reached after a ball has passed the whole
        // field.
        if (transform.position.y > GameController.yLimit * 2 || transform.position.y < GameController.yLimit * -2) {
            Destroy(gameObject);
        }

        if (GameController.endGame) {
            Dead();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // The isDeath check stops a dying ball from being counted twice.
        if (collision.tag == "YinYang" && !isDeath) {
            Dead();
            audioSource.PlayOneShot(impact, 0.7F);

            if (ballColor == GameController.BallColor.B) {
                GameController.ballBCount++;
            } else {
                GameController.ballNCount++;
            }
        }
    }

    private void Dead() {
        isDeath = true;
        GetComponent<Animator>().enabled = true;
        // The destroy is delayed by the length of the current state on animator layer 0, so the
        // death animation can play first.
        Destroy(gameObject, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
    }
}
