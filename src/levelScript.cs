/*
 * Runs one round of the level from the player vehicle. Awake reads the level number from
 * PlayerPrefs "LevelNo", moves the vehicle to a spawn child of positionChanger and resets the time
 * scale. Start then turns on the instruction, destination, patient and audience children chosen
 * for that level. Each frame Update drains the time bar and pauses with the fail image once time
 * or health reaches zero. Trigger callbacks for "Ring", "Ring1", "ring" and "ring1" zones write
 * the shared statics imageScript.flage, imageScript.flag, flagz and command, which navMesh reads
 * to steer its helper.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class levelScript : MonoBehaviour {
	imageScript obj;
	
	public GameObject levelfailImage;
    public GameObject ingured;
    public GameObject Audience;
    public GameObject instruction;
    public GameObject horn;
    /// <summary>
    /// Every "Ring", "ring" and "ring1" stay branch shows this image, as does the level 5 "Ring1"
    /// branch.
    /// </summary>
    public Image img;
    public Image healthImage;
    public Image timeBar;
    public GameObject destination;
    public GameObject positionChanger;
    public GameObject Position;
    public GameObject P1;
    public GameObject P2;
    public GameObject P3;
    public GameObject P4;
    
    /// <summary>
    /// Static copy of the level number, set in Awake so navMesh and the trigger code can read it
    /// without a reference to this component. Level is the per-instance field that the Awake and
    /// Start branches test.
    /// </summary>
    public static int level = 1;
    private int Level = 1;
    
    Vector3 positin;
    int hits;
    float timeDrain;
    /// <summary>
    /// Shared with navMesh. This script writes a request code, and navMesh.Update acts on it and
    /// usually resets it to 0.
    /// </summary>
    public static int command = 0;
    /// <summary>
    /// Read here only in the level 5 "Ring1" test, which needs it to be 0.
    /// </summary>
    public static int countr = 0;
    /// <summary>
    /// Cleared while inside a ring zone and set again on exit. navMesh also sets it to true when
    /// its helper finishes at the Cube.
    /// </summary>
    public static bool flagz;

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing "LevelNo" key, so Level would be 0 and none of
    /// the spawn branches would run.
    /// </summary>
    void Awake()
    {
        hits = 1;
        // From here on, instruction refers to its first child, and Start indexes that child's
        // children by level.
        instruction = instruction.transform.GetChild(0).gameObject;
        Level = PlayerPrefs.GetInt("LevelNo");

        if (PlayerPrefs.GetInt("Levelswaping") == 1)
        {
        }

        level = Level;
        // Spawn point per level as positionChanger child index: level 1 uses 0, 2 uses 1, 3 uses
        // 0, 4 uses 2, 5 uses 3 and 6 uses 4, so levels 1 and 3 share a spawn. Each branch also
        // sets Time.timeScale back to 1, undoing the pause left by a failed or finished round.
        if (Level == 1)
        {
            gameObject.transform.position = positionChanger.transform.GetChild(0).transform.position;
            
            gameObject.transform.rotation = positionChanger.transform.GetChild(0).transform.rotation;
            Time.timeScale = 1;
        }
        if (Level == 2)
        {
            gameObject.transform.position = positionChanger.transform.GetChild(1).transform.position;
            
            gameObject.transform.rotation = positionChanger.transform.GetChild(1).transform.rotation;
            Time.timeScale = 1;
        }
        if (Level == 3)
        {
            gameObject.transform.position = positionChanger.transform.GetChild(0).transform.position;
            
            gameObject.transform.rotation = positionChanger.transform.GetChild(0).transform.rotation;
            Time.timeScale = 1;

        }
        if (Level == 4)
        {
            gameObject.transform.position = positionChanger.transform.GetChild(2).transform.position;
            
            gameObject.transform.rotation = positionChanger.transform.GetChild(2).transform.rotation;
            Time.timeScale = 1;
        }
        if (Level == 5)
        {
            gameObject.transform.position = positionChanger.transform.GetChild(3).transform.position;
            
            gameObject.transform.rotation = positionChanger.transform.GetChild(3).transform.rotation;
            Time.timeScale = 1;
        }

        if (Level == 6)
        {
            gameObject.transform.position = positionChanger.transform.GetChild(4).transform.position;

            gameObject.transform.rotation = positionChanger.transform.GetChild(4).transform.rotation;
            Time.timeScale = 1;
        }

    }

    /// <summary>
    /// Flips PoliceLights.activeLight on this object, fetching the component again on each access.
    /// </summary>
    public void Lights()
    {
        if (gameObject.GetComponent<PoliceLights>().activeLight)
        {
            gameObject.GetComponent<PoliceLights>().activeLight = false;
        }
        else
        {
            gameObject.GetComponent<PoliceLights>().activeLight = true;
        }
    }
	/// <summary>
	/// Child indices are tied to scene child order. For example, level 4 enables instruction child
	/// 3, destination child 4, ingured child 3 and Audience children 5, 6 and 7.
	/// </summary>
	void Start () {
        horn.SetActive(true);
            if (Level == 1)
        {
            // timeDrain is subtracted from timeBar once per frame. From a full bar, 0.0002 takes
            // 5000 frames to empty, about 83 s at 60 fps; levels 3 to 5 use 0.00015 (about 6667
            // frames) and level 6 uses 0.0001 (10000 frames).
            timeDrain = .0002f;

            instruction.transform.GetChild(Level - 1).gameObject.SetActive(true);
            destination.transform.GetChild(Level - 1).gameObject.SetActive(true);
            ingured.transform.GetChild(Level - 1).gameObject.SetActive(true);

            Audience.transform.GetChild(Level -1).gameObject.SetActive(true);
            Audience.transform.GetChild(Level ).gameObject.SetActive(true);
        }
          if (Level == 2)
        {
            timeDrain = .0002f;

            instruction.transform.GetChild(Level - 1).gameObject.SetActive(true);
            destination.transform.GetChild(Level - 1).gameObject.SetActive(true);

            ingured.transform.GetChild(Level - 1).gameObject.SetActive(true);

            Audience.transform.GetChild(Level).gameObject.SetActive(true);
            Audience.transform.GetChild(Level +1).gameObject.SetActive(true);

        }
        if (Level == 3)
        {
            timeDrain = .00015f;

            instruction.transform.GetChild(Level - 1).gameObject.SetActive(true);
            destination.transform.GetChild(Level - 1).gameObject.SetActive(true);

            ingured.transform.GetChild(Level-1).gameObject.SetActive(true);


            Audience.transform.GetChild(Level +1).gameObject.SetActive(true);
        }
        if (Level == 4)
        {
            timeDrain = .00015f;

            instruction.transform.GetChild(Level - 1).gameObject.SetActive(true);
            destination.transform.GetChild(Level).gameObject.SetActive(true);
            ingured.transform.GetChild(Level - 1).gameObject.SetActive(true);
            Audience.transform.GetChild(Level+1).gameObject.SetActive(true);
            Audience.transform.GetChild(Level + 2).gameObject.SetActive(true);
            Audience.transform.GetChild(Level + 3).gameObject.SetActive(true);
        }
        if (Level == 5)
        {
            

            timeDrain = .00015f;

            instruction.transform.GetChild(Level - 1).gameObject.SetActive(true);
            // Levels 5 and 6 use fixed destination children 6 and 9 and patient children 5 and 7,
            // rather than an offset from the level.
            destination.transform.GetChild(6).gameObject.SetActive(true);
            ingured.transform.GetChild(Level).gameObject.SetActive(true);

            Audience.transform.GetChild(Level +3).gameObject.SetActive(true);
            Audience.transform.GetChild(Level + 4).gameObject.SetActive(true);
            Audience.transform.GetChild(Level + 5).gameObject.SetActive(true);
            Audience.transform.GetChild(Level + 6).gameObject.SetActive(true);
        }
        if (Level == 6)
        {
            timeDrain = .0001f;
            instruction.transform.GetChild(Level -1).gameObject.SetActive(true);
            destination.transform.GetChild(9).gameObject.SetActive(true);

            ingured.transform.GetChild(Level + 1).gameObject.SetActive(true);

            Audience.transform.GetChild(Level + 6).gameObject.SetActive(true);
            Audience.transform.GetChild(Level + 7).gameObject.SetActive(true);
            Audience.transform.GetChild(Level + 8).gameObject.SetActive(true);
        }
        

    }
	
	/// <summary>
	/// Unity clamps Image.fillAmount to 0..1, so repeated subtraction lands exactly on 0 and the
	/// equality tests can match. Both checks keep running after a failure, re-showing the fail
	/// image and holding the time scale at 0.
	/// </summary>
	void Update () {
        timeBar.fillAmount -= timeDrain;
        if (healthImage.fillAmount == 0)
        {
            levelfailImage.gameObject.SetActive(true);
            Time.timeScale = 0;
        }

        if (timeBar.fillAmount==0)
        {
            levelfailImage.gameObject.SetActive(true);
            Time.timeScale = 0;
        }
    }
	/// <summary>
	/// Entering a "Ring1" zone reveals ingured child 6 on every level. The "Ring" branch does
	/// nothing on entry.
	/// </summary>
	void OnTriggerEnter(Collider obj)
    {
        
        if (obj.gameObject.tag=="Ring")
        {
        }
        if (obj.gameObject.tag== "Ring1")
        {

            ingured.transform.GetChild(6).gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Runs on every physics step while inside a zone. A command that navMesh clears to 0 is set
    /// again on the next step for as long as the vehicle stays inside.
    /// </summary>
    void OnTriggerStay(Collider obj)
    {
        // For "Ring", all six levels raise imageScript.flage, show img and clear flagz. Levels 5
        // and 6 also clear any pending command.
        if (obj.gameObject.tag == "Ring")
        {
            
            if (level == 1)
            {
                imageScript.flage = true;

                img.gameObject.SetActive(true);
                flagz = false;
            }
            if (level == 2)
            {
                imageScript.flage = true;

                img.gameObject.SetActive(true);
                flagz = false;
            }
            if (level == 3)
            {
                imageScript.flage = true;

                img.gameObject.SetActive(true);
                flagz = false;
            }
            if (level == 4)
            {
                imageScript.flage = true;

                img.gameObject.SetActive(true);
                flagz = false;
            }
            
            if (level == 5)
            {   
                imageScript.flage = true;
                
                img.gameObject.SetActive(true);
                flagz = false;
                command = 0;
            }
            if (level == 6)

            {
                imageScript.flage = true;
                command = 0;
                img.gameObject.SetActive(true);
                flagz = false;

            }
        }

        // command 3 makes navMesh take the alternate level 5 branch when the helper returns to
        // the Cube.
        if (obj.gameObject.tag == "Ring1" && level==5 && countr==0)
        {

            imageScript.flag = false;
            command = 3;
            imageScript.flage = true;
            
            flagz = false;
             

            img.gameObject.SetActive(true);


            }
        else
        {
        }

        // Tags are case-sensitive, so "ring" and "ring1" are separate from "Ring" and "Ring1". The
        // command values are read by navMesh.Update: 1 sends the helper to the level 3 or 6
        // end point, 2 retargets level 4 to its second patient, and 5 walks to the level 5 point.
        if (obj.gameObject.tag == "ring")
        {
            // Levels 1 and 2 only lower imageScript.flag and raise imageScript.flage; they send no
            // command. Level 5 has no "ring" branch.
            if (level == 1 || level==2)
            {
                imageScript.flag = false;

                
                imageScript.flage = true;

                img.gameObject.SetActive(true);
            }
            if (level == 3)
            {
                imageScript.flag = false;

                
                imageScript.flage = true;

                command = 1;
                img.gameObject.SetActive(true);
            }
            if (level == 4)
            {
                imageScript.flag = false;

                command = 2;
                
                imageScript.flage = true;

                img.gameObject.SetActive(true);
            }
          
            if (level == 6)
            {

                imageScript.flag = false;

                imageScript.flage = true;
                command = 1;
                flagz = false;
                img.gameObject.SetActive(true);

            }
        }
        // This zone has no level test, so it sends command 5 on any level.
        if (obj.gameObject.tag == "ring1")
        {
            imageScript.flag = false;
                flagz = false;
            
            imageScript.flage = true;
            command = 5;
            img.gameObject.SetActive(true);
        }
    }
	/// <summary>
	/// hits is 1 after Awake, so every collision with any object removes 0.10 of health, which is
	/// ten hits from full. An "audience" hit also starts the delayed fail.
	/// </summary>
	void OnCollisionEnter(Collision obj) {
        if (obj.gameObject.tag=="audience")
        {
            // The coroutine is started by its name, so the method has to keep the name Method.
            StartCoroutine("Method");
        }
       
        if (hits==1)
        {
            healthImage.fillAmount -= .10f;
        }

        
    }

    /// <summary>
    /// Runs on leaving any trigger, whatever its tag.
    /// </summary>
    void OnTriggerExit(Collider obj)
    {
        imageScript.flage = false;
        flagz = true;
    }


    /// <summary>
    /// WaitForSeconds counts scaled time, so the half-second delay only passes while the game is
    /// not paused.
    /// </summary>
    IEnumerator Method()
    {
        yield return new WaitForSeconds(.5f);

        levelfailImage.gameObject.SetActive (true);    
        
        Pause();
    }
   
    /// <summary>
    /// Awake sets the scale back to 1 when the scene loads again.
    /// </summary>
    void Pause()
    {
        Time.timeScale = 0;

    }
}
