/*
 * Runs one round of a tornado game: pickups raise score, health and power, while health drains
 * over time until the round ends. Start puts up the start panel and places the camera at a random
 * spawn point. start_game then begins the health drain and a countdown that enables
 * camera_controller. Update refreshes the health bar, score and power text each frame and steps
 * the camera through power bands until the top band is reached. When health reaches zero it builds
 * a four-row score board, shows the end panel and freezes time until pause, resume or reload
 * change it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class tornado_controller : MonoBehaviour
{
    /// <summary>
    /// Spawn points; Start copies the x and z of one chosen at random and keeps the camera's own
    /// height.
    /// </summary>
    public Transform[] pos;
    public Image health_bar;
    public float toronado_power = 10;
    public float total_tornado_power = 250;
    public float toronado_health = 100;
    public float total_tornado_health = 100;
    public int score;
    public Text score_txt;
    public GameObject end_panel;
    public GameObject start_panel;
    public Text end_name_txt;
    public Text end_score_txt;
    public Text player_name;
    public Text countdown_txt;
    public InputField player_name_txt;
    public GameObject controller_parent;
    /// <summary>
    /// Pickups since the last power increase; update_health resets it to zero on every tenth
    /// pickup.
    /// </summary>
    private int count;
    public GameObject camera;
    /// <summary>
    /// While true, Update calls tornado_strength each frame; the top power band clears it, which
    /// fixes the camera in its last band.
    /// </summary>
    bool strength_flag = true;
    public GameObject toronado_material;
    public GameObject toronda_particle;
    public Text power_txt;
    public GameObject loading_panel;
    public GameObject pause_panel;

    // Ai ExtraScreen
    public GameObject home_ai_tornado;
    public GameObject AI_objects;
    public GameObject player_panel;
    public GameObject tornado_sprite;

    /// <summary>
    /// Maps power to a camera height, scale and controller speed, stepping by 2 height, 0.2 scale
    /// and 2 speed per band; e.g. power 120 falls in the 100 to 150 band, giving height 12, scale
    /// 1.4 and speed 21.
    /// </summary>
    void tornado_strength()
    {
        if (toronado_power >= 0 && toronado_power < 50)
        {
            camera.transform.position = new Vector3(camera.transform.position.x, 8, camera.transform.position.z);
            camera.transform.localScale = new Vector3(1f, 1f, 1f);
            controller_parent.GetComponent<camera_controller>().speed = 17;
        }
        else if (toronado_power >= 50 && toronado_power < 100)
        {
            camera.transform.position = new Vector3(camera.transform.position.x, 10, camera.transform.position.z);
            camera.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
            controller_parent.GetComponent<camera_controller>().speed = 19;
                       
        }
        else if (toronado_power >= 100 && toronado_power < 150)
        {
            camera.transform.position = new Vector3(camera.transform.position.x, 12, camera.transform.position.z);
            camera.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            controller_parent.GetComponent<camera_controller>().speed = 21;
        }
        else if (toronado_power >= 150 && toronado_power < 220)
        {
            camera.transform.position = new Vector3(camera.transform.position.x, 14, camera.transform.position.z);
            camera.transform.localScale = new Vector3(1.6f, 1.6f, 1f);
            controller_parent.GetComponent<camera_controller>().speed = 23;
            Vector3 loc_vec = tornado_sprite.transform.localPosition;
            tornado_sprite.transform.localPosition = new Vector3(loc_vec.x, loc_vec.y, 24f);


        }
        else if(toronado_power >= 220 && toronado_power < 250)
        {
            camera.transform.position = new Vector3(camera.transform.position.x, 16, camera.transform.position.z);
            camera.transform.localScale = new Vector3(1.8f, 1.8f, 1f);
            controller_parent.GetComponent<camera_controller>().speed = 25;
            
            // Once cleared, later Update frames no longer call this method, so the 220 to 250
            // settings are the last ones applied.
            strength_flag = false;
            Vector3 loc_vec = tornado_sprite.transform.localPosition;
            tornado_sprite.transform.localPosition = new Vector3(loc_vec.x, loc_vec.y, 24f);
        }
    }
    
    

    void OnTriggerEnter(Collider other)
    {
        // A wall trigger moves the camera one unit back in from the side it names, so the player
        // cannot leave the area.
        if (other.gameObject.tag == "wall")
        {
            print(other.gameObject.name);
            if (other.gameObject.name == "left_x")
            {
                camera.transform.position = new Vector3(camera.transform.position.x + 1 ,camera.transform.position.y, camera.transform.position.z);
            }
            else if (other.gameObject.name == "right_x")
            {
                camera.transform.position = new Vector3(camera.transform.position.x - 1, camera.transform.position.y, camera.transform.position.z);   
            }
            else if (other.gameObject.name == "up_z")
            {
                camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, camera.transform.position.z + 1);
            }
            else if (other.gameObject.name == "down_z")
            {
                camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, camera.transform.position.z - 1);
            }

        }
        // A pickup adds one to the score and restores health, then is hidden.
        else if (other.gameObject.tag == "pickup")
        {
            score++;
            update_health();
            other.gameObject.SetActive(false);
        }
      
    }

    /// <summary>
    /// Repeats the wall push for as long as the overlap lasts, so the camera keeps moving one unit
    /// per step until it is clear of the wall.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "wall")
        {
            print(other.gameObject.name);
            if (other.gameObject.name == "left_x")
            {
                camera.transform.position = new Vector3(camera.transform.position.x + 1, camera.transform.position.y, camera.transform.position.z);
            }
            else if (other.gameObject.name == "right_x")
            {
                camera.transform.position = new Vector3(camera.transform.position.x - 1, camera.transform.position.y, camera.transform.position.z);
            }
            else if (other.gameObject.name == "up_z")
            {
                camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, camera.transform.position.z + 1);
            }
            else if (other.gameObject.name == "down_z")
            {
                camera.transform.position = new Vector3(camera.transform.position.x, camera.transform.position.y, camera.transform.position.z - 1);
            }

        }
    }

    public void increase_power()
    {

        // Each call adds 2% of the maximum; with a maximum of 250 that is 5 power, and the result
        // is clamped at the maximum.
        toronado_power = toronado_power + (total_tornado_power* 0.02f);
        if (toronado_power >= total_tornado_power)
        {
            toronado_power = total_tornado_power;
        }

    }

    public void update_health()
    {
        // Adds 5% of maximum health, 5 points out of 100, clamped at the maximum.
        toronado_health = toronado_health + (total_tornado_health* 0.05f);
        if (toronado_health > total_tornado_health)
        {
            toronado_health = total_tornado_health;
        }

        // Every tenth pickup raises power once, so ten pickups add 5 power and the first band
        // change from 10 to 50 takes 80 pickups.
        if (++count >= 10)
        {
            count = 0;
            increase_power();
        }

    }

    /// <summary>
    /// After a 4 second grace period, removes 1% of maximum health every quarter second, 4 points
    /// per second out of 100, so full health lasts 25 seconds. WaitForSeconds uses scaled time, so
    /// this pauses while Time.timeScale is 0.
    /// </summary>
    IEnumerator decrease_health()
    {
        yield return new WaitForSeconds(4);

        while (true)
        {
            yield return new WaitForSeconds(0.25f);
            toronado_health = toronado_health - (total_tornado_health * 0.01f);
        }
    }

    void Start()
    {
        // Time.timeScale carries over across scene loads, so a scene reloaded after a pause or
        // game over would otherwise stay frozen.
        Time.timeScale = 1;
        start_panel.SetActive(true);

        home_ai_tornado.SetActive(true);
        AI_objects.SetActive(false);
       
        // Movement stays off until the countdown in start_game re-enables it.
        controller_parent.GetComponent<camera_controller>().enabled = false;
        player_name_txt.text = PlayerPrefs.GetString("player_name");
       admob_manager.Instance.RequestBanner();

        int rand = UnityEngine.Random.Range(0, pos.Length);
        camera.transform.position = new Vector3(pos[rand].position.x, camera.transform.position.y, pos[rand].position.z);
    }


    public void show_home_panel()
    {
        // Reloads the scene, which runs Start again and so brings back the start panel.
        loading_panel.SetActive(true);
        SceneManager.LoadScene("Game");
    }

    public void pause_game()
    {
        
        pause_panel.SetActive(true);
        // Freezing time also stops the health drain and countdown coroutines, since they wait in
        // scaled time.
        Time.timeScale = 0;
        admob_manager.Instance.ShowInterstitial();

    }

    // resume the game from pause menu
    public void resume_game()
    {
        Time.timeScale = 1;
        admob_manager.Instance.RequestBanner();
        pause_panel.SetActive(false);
    }

    // starts the game
    public void start_game()
    {

        // Swaps the idle home tornado for the live AI objects and shows the in-game player panel.
        home_ai_tornado.SetActive(false);
        AI_objects.SetActive(true);
        player_panel.SetActive(true);
      

        // An empty name field is saved as "Player", the same default the score board reads back.
        if (player_name_txt.text != string.Empty)
        {
            PlayerPrefs.SetString("player_name",player_name_txt.text);
            print("we are the word");
        }
        else
        {
            PlayerPrefs.SetString("player_name", "Player");
        }

        Time.timeScale = 1;
        score = 0;

        // Started in the same frame as the countdown; both wait about four seconds, so health
        // begins to drain close to when movement is enabled.
        StartCoroutine(decrease_health());

        start_panel.SetActive(false);

        StartCoroutine(start_count_down(3));
        admob_manager.Instance.RequestBanner();
    }

    /// <summary>
    /// Shows value, value minus one and so on down to 1, one second apart, then "GO" a second
    /// later; with 3 that is 3, 2, 1, GO at about four seconds, when the camera controller is
    /// enabled.
    /// </summary>
    IEnumerator start_count_down(int value)
    {
        while (value != 0)
        {
            yield return new WaitForSeconds(1);
            countdown_txt.text = value.ToString();
            countdown_txt.GetComponent<Animation>().Play("countdown_anim");
            value--;
        }

        yield return new WaitForSeconds(1);
        countdown_txt.text = "GO";
        countdown_txt.GetComponent<Animation>().Play("countdown_anim");
        controller_parent.GetComponent<camera_controller>().enabled = true;

    }

    /// <summary>
    /// Clears the score and sets power to 30; health, the pickup counter and strength_flag are left
    /// as they are.
    /// </summary>
    public void reset_game()
    {
        score = 0;
        toronado_power = 30;
  
       
    }
    void Update()
    {
        // Health as a fraction of the maximum, e.g. 75 of 100 fills the bar to 0.75.
        health_bar.fillAmount = (toronado_health / total_tornado_health);
        print(health_bar.fillAmount + "Fill");
        // Spins this object at 500 degrees per second; with time frozen deltaTime is 0, so the
        // spin stops too.
        transform.Rotate(0, Time.deltaTime * 500, 0);
       
        if (toronado_health <= 0)
        {
           

            health_bar.fillAmount = 0;
            // Health is put back to full in this same frame so the game over block does not run
            // again on the next frame.
            toronado_health = total_tornado_health;
            // Stops the health drain and, if it is still running, the countdown.
            StopAllCoroutines();
            create_score_board();
            end_panel.SetActive(true);
            admob_manager.Instance.ShowRewardBasedVideo();
            player_panel.SetActive(false);
            Time.timeScale = 0f;

            print("inside");
        }
     

        
        score_txt.text = score.ToString();

        if (strength_flag)
        tornado_strength();
        power_txt.text = toronado_power.ToString() + "/NPS";
    }

    /// <summary>
    /// Builds four rows: rand rivals above the player, each at score + 20 * (rand - i), then the
    /// player, then the rest at score - i * 5. For example, score 150 with rand 2 gives 190, 170,
    /// 150, 135.
    /// </summary>
    void create_score_board()
    {
       
        // Random.Range with int bounds excludes the upper bound, so this gives 0, 1 or 2 rivals
        // above the player.
        int rand = UnityEngine.Random.Range(0, 3);

        if(score <= 100)
        {

            // Low scores always get three rivals above, e.g. score 40 gives 100, 80, 60, then the
            // player at 40.
            rand = 3;
        }
        admob_manager.Instance.RequestBanner();

        print(rand + " ** POS **");

        string[] names = new string[4] {"John","Kim","Sam","Bill"};

        // Swaps each slot with a random slot to mix the rival names; n then hands out names in
        // order, so no name is used twice.
        for (int i = 0; i < names.Length; i++)
        {
            int random = UnityEngine.Random.Range(0, names.Length);
            string temp = names[random];
            names[random] = names[i];
            names[i] = temp;
        }

        
        int n = 0;
        
        end_score_txt.text = string.Empty;
        end_name_txt.text = string.Empty;
        for (int i = 0; i < rand; i++)
        {
            end_score_txt.text = end_score_txt.text + (score + ((rand - i) * 20)).ToString() + "\n";
         
            end_name_txt.text = end_name_txt.text + names[n++] + "\n";
        }
        end_score_txt.text = end_score_txt.text + score.ToString() + "\n";
        end_name_txt.text = end_name_txt.text + PlayerPrefs.GetString("player_name", "Player") + "\n";
        print("name index" + n);
        // Starts at rand + 1 so that, with the player row, there are always four rows; with rand 3
        // this loop does not run.
        for (int i = rand+1; i < names.Length; i++)
        {
          int temp = score -(i*5);
            // Scores below the player are clamped at zero, e.g. score 7 with i 2 gives 0, not -3.
            if(temp < 0)
            {
                temp = 0;
            }
            end_score_txt.text = end_score_txt.text + temp + "\n";
          
            end_name_txt.text = end_name_txt.text + names[n++] + "\n";
        }
    }

    public void quit_game()

    {
        // Requests an interstitial ad before asking the application to quit.
        admob_manager.Instance.ShowInterstitial();
        Application.Quit();
    }

 
}
