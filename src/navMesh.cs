/*
 * Walks a helper with a NavMeshAgent to the patient chosen for the current level, plays a pickup
 * animation, then walks it back to a hidden Cube that ends the rescue. Awake picks patientPosition
 * from Target and hides the Cube. Update re-sends destinations from the goToPatient and
 * returnToCube flags and from levelScript.command, which levelScript writes from ring zones. The
 * Wait and Method coroutines re-enable the agent, show the Cube and set returnToCube. Reaching the
 * Cube hides the helper, camera and Cube, frees the ambulance Rigidbody, and enables the next
 * objects or a result image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
public class navMesh : MonoBehaviour  {
   
  
    /// <summary>
    /// Fetched in Start, which Unity runs before the first Update of an enabled component.
    /// </summary>
    NavMeshAgent agent;
    Vector3 cubePosition;
    Vector3 patientPosition;

    public GameObject person;
    public GameObject cube;
    public GameObject ambulance;
    public GameObject box;
    public GameObject level3;
    public GameObject camera;
    public GameObject level6;
    public GameObject level5;
    /// <summary>
    /// Patient targets. Indices 0 to 4 are used: per level in Awake, and index 2 for the second
    /// level 4 patient.
    /// </summary>
    public GameObject[] Target;
    /// <summary>
    /// Objects enabled when the helper reaches the Cube: indices 0, 1, 2, 4 and 6, by level and
    /// branch. Index 3 is destroyed on level 5.
    /// </summary>
    public GameObject[] target2;
    public Image image;
    public Image levlImage;

    /// <summary>
    /// True from the start, so Update heads for the patient on the first frame.
    /// </summary>
    bool goToPatient = true;
    /// <summary>
    /// 0 for level 4's first patient and 1 after command 2 retargets to Target[2]. It selects the
    /// Cube handling and the second return path.
    /// </summary>
    int newVariable;
    bool returnToCube;
    
 

    void Awake()
    {
        // The cube's starting position is recorded before hiding it; it is the return point used
        // while returnToCube is set.
        cubePosition = cube.transform.position;
        cube.gameObject.SetActive(false);

        // Reads levelScript.level, which levelScript.Awake sets from PlayerPrefs. Patient index
        // per level: level 1 uses 0, 2 uses 1, 3 uses 2, 4 uses 1, 5 uses 3 and 6 uses 4.
        if (levelScript.level == 1)
        {
            patientPosition = Target[levelScript.level - 1].transform.position;
        }
        if (levelScript.level == 3 || levelScript.level == 2)
        {
            patientPosition = Target[levelScript.level - 1].transform.position;
        }
        if (levelScript.level == 4)
        {
            patientPosition = Target[levelScript.level - 3].transform.position;
        }

        if (levelScript.level == 5)
        {
            patientPosition = Target[levelScript.level - 2].transform.position;
			
		}
		if (levelScript.level == 6) 
		{
			patientPosition = Target [levelScript.level - 2].transform.position;
		}

	}


    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
    }


    void Update()
    {
        // Re-sent each frame until the patient trigger clears goToPatient.
        if (goToPatient)
        {
            agent.destination = patientPosition;
        }
        // The read-back test clears returnToCube once the agent reports cubePosition as its
        // destination, usually in the same frame, so the order is sent once per return.
        if (returnToCube)
        {
            agent.destination = cubePosition;
            if (agent.destination==cubePosition)
            {
              
                returnToCube = false;
            }
        }
        // Runs after the block above, so on level 4's second leg the cube's current position
        // overrides cubePosition in the same frame.
        if (returnToCube && newVariable==1)
        {
            agent.destination = cube.transform.position;
            if (agent.destination == cube.transform.position)
            {
                
                returnToCube = false;
            }
        }
        // For levels 3 and 6, heads to the end object, stops the carry animation and clears the
        // command; after 4 s, method shows levlImage and pauses. On other levels command 1 stays
        // set.
        if (levelScript.command==1)
        {
             if (levelScript.level==3)
            {
                agent.destination = level3.transform.position;
                GetComponent<Animator>().SetBool("trigger", false);
                levelScript.command = 0;
                StartCoroutine("method");
            }
            if (levelScript.level==6)
            {
                agent.destination = level6.transform.position;
                GetComponent<Animator>().SetBool("trigger", false);
                levelScript.command = 0;
                StartCoroutine("method");
            }
            
           
        }
        // Level 4's second leg. goToPatient is already false after the first pickup, so only this
        // line sends the agent. The capsule collider, turned off at the Cube, is turned back on
        // for the second pickup.
        if (levelScript.command == 2)
        {
           
            
            patientPosition = Target[2].transform.position;
            agent.destination = patientPosition;
            GetComponent<Animator>().SetBool("trigger", false);
            levelScript.command = 0;
            newVariable = 1;
            

            GetComponent<CapsuleCollider>().enabled = true;
            

        }
        if (levelScript.command==3)
        {
        }
        if (levelScript.command==5)
        {   
            // function1 clears command after 2 s of game time; until then this block runs every
            // frame.
            agent.destination = level5.transform.position;

            imageScript.flage = false;

            StartCoroutine("function1");
        }
    }




    void OnTriggerEnter(Collider obj)
    {
        if (obj.gameObject.tag == "person")
        {
            // Stops chasing patientPosition. Levels 1, 4 and 5 play "trigger" and wait 5 s.
            // Levels 2, 3 and 6 play "triggr", a separate Animator parameter, hide the patient and
            // wait 0.5 s.
            goToPatient = false;
            if (levelScript.level == 1)
            {   
                GetComponent<Animator>().SetBool("trigger", true);
                GetComponent<NavMeshAgent>().enabled = false;
                GetComponent<ikController1>().ikActive = false;
                box.gameObject.SetActive(false);
                StartCoroutine("Wait");
                // Enables the Cube's BoxCollider, whose trigger contact with this helper runs the
                // Cube handling below.
                cube.gameObject.GetComponent<BoxCollider>().enabled = true;
            }
            if (levelScript.level == 2||levelScript.level==3)
            {
               
                GetComponent<Animator>().SetBool("triggr", true);
          
                // Hides the same Target entry that patientPosition used, either Target[1] or
                // Target[2].
                Target[levelScript.level - 1].gameObject.SetActive(false);
                GetComponent<NavMeshAgent>().enabled = false;
                StartCoroutine("Method");

                cube.gameObject.GetComponent<BoxCollider>().enabled = true;
                
            }
            // Both level 4 branches run the same steps here. newVariable only changes the outcome
            // later, at the Cube.
            if (levelScript.level==4 && newVariable==0)
            {
                GetComponent<Animator>().SetBool("trigger", true);
                GetComponent<NavMeshAgent>().enabled = false;
                GetComponent<ikController1>().ikActive = false;
                box.gameObject.SetActive(false);
                StartCoroutine("Wait");
                cube.gameObject.GetComponent<BoxCollider>().enabled = true;
            }
            if (levelScript.level==4 && newVariable==1)
            {
                GetComponent<Animator>().SetBool("trigger", true);
                GetComponent<NavMeshAgent>().enabled = false;
                GetComponent<ikController1>().ikActive = false;
                box.gameObject.SetActive(false);
                StartCoroutine("Wait");
                cube.gameObject.GetComponent<BoxCollider>().enabled = true;
            }
            if (levelScript.level==5)
            {
                GetComponent<Animator>().SetBool("trigger", true);
                GetComponent<NavMeshAgent>().enabled = false;
                GetComponent<ikController1>().ikActive = false;
                box.gameObject.SetActive(false);
                StartCoroutine("Wait");
                cube.gameObject.GetComponent<BoxCollider>().enabled = true;
            }
            if (levelScript.level==6)
			{
                

                GetComponent<Animator>().SetBool("triggr", true);
                 // Level 6 hides Target[4], the entry Awake chose for patientPosition.
                 Target[levelScript.level-2].gameObject.SetActive(false);
                GetComponent<NavMeshAgent>().enabled = false;
                StartCoroutine("Method");

                cube.gameObject.GetComponent<BoxCollider>().enabled = true;
            }

        }
        // Matched by object name, not tag, so the Cube must keep the name "Cube". Each level
        // branch ends by deactivating this helper, which also stops its coroutines and Update.
        if (obj.gameObject.name == "Cube")
        { 
            
            if (levelScript.level==3)
            {
                returnToCube = false;
                camera.gameObject.SetActive(false);
                cube.gameObject.SetActive(false);
                target2[0].gameObject.SetActive(true);
                GetComponent<Animator>().SetBool("triggr", false);
                GetComponent<NavMeshAgent>().enabled = true;
                GetComponent<CapsuleCollider>().enabled = false;
                // Setting isKinematic to false hands the ambulance back to physics.
                ambulance.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                returnToCube = false;
                gameObject.SetActive(false);
                levelScript.flagz = true;
            }
            else if (levelScript.level == 4 && newVariable == 0)
            {
                // First level 4 patient: enables target2[1] and Target[2], the second patient that
                // command 2 later targets.
                imageScript.flag = true;
                camera.gameObject.SetActive(false);
                cube.gameObject.SetActive(false);
                GetComponent<Animator>().SetBool("trigger", true);
                GetComponent<NavMeshAgent>().enabled = true;
                GetComponent<CapsuleCollider>().enabled = false;
                returnToCube = false;
                target2[1].gameObject.SetActive(true);
                gameObject.SetActive(false);
                ambulance.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                levelScript.flagz = true;
                Target[2].gameObject.SetActive(true);
                levelScript.flagz = true;
            }
            else if (levelScript.level == 4 && newVariable == 1)
            {
                // Second level 4 patient: shows image instead of a next-stage object.
                imageScript.flag = true;
                camera.gameObject.SetActive(false);
                cube.gameObject.SetActive(false);
                GetComponent<Animator>().SetBool("trigger", true);
                GetComponent<NavMeshAgent>().enabled = true;
                GetComponent<CapsuleCollider>().enabled = false;

                returnToCube = false;
                gameObject.SetActive(false);
                ambulance.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                levelScript.flagz = true;
                image.gameObject.SetActive(true);
                levelScript.flagz = true;

            }
            else if (levelScript.level == 5)
            {
                // command 3 comes from the level 5 "Ring1" stay with countr at 0.
                if (levelScript.command == 3)
                {
                    {
                        // Alternate level 5 ending: nothing is destroyed, and target2[4] is shown
                        // instead of target2[2].
                        returnToCube = false;
                        goToPatient = false;
                        camera.SetActive(false);
                        GetComponent<Animator>().SetBool("trigger", true);
                        gameObject.SetActive(false);
                        cube.gameObject.SetActive(false);
                        ambulance.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                        levelScript.flagz = true;
                        target2[4].gameObject.SetActive(true);
                    }
                }
                else
                {
                    goToPatient = false;
                    imageScript.flag = true;
                    camera.SetActive(false);
                    cube.gameObject.SetActive(false);
                    GetComponent<Animator>().SetBool("trigger", true);
                    GetComponent<NavMeshAgent>().enabled = true;
                    GetComponent<CapsuleCollider>().enabled = false;

                    

                    returnToCube = false;
                    gameObject.SetActive(false);
                    ambulance.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                    levelScript.flagz = true;
                    // Destroy takes effect at the end of the frame; after that, target2[3] is gone
                    // for the rest of the scene.
                    Destroy(target2[3]);
                    target2[2].gameObject.SetActive(true);
                }
            }
            else if (levelScript.level == 6)
            {

                returnToCube = false;
                imageScript.flag = true;
                camera.gameObject.SetActive(false);
                cube.gameObject.SetActive(false);
                GetComponent<Animator>().SetBool("triggr", true);
                GetComponent<NavMeshAgent>().enabled = true;
                GetComponent<CapsuleCollider>().enabled = false;

               

                returnToCube = false;
                gameObject.SetActive(false);
                ambulance.gameObject.GetComponent<Rigidbody>().isKinematic = false;
                levelScript.flagz = true;

                target2[6].gameObject.SetActive(true);
            }
			else
			{
				// Levels 1 and 2 reach this branch. It only shows image and sets triggr, and
				// leaves the helper active.
				image.gameObject.SetActive(true);
				GetComponent<Animator>().SetBool("triggr", true);
            }
            
                
        }

        if(obj.gameObject.tag=="specialPerson")
        {
            goToPatient = false;
            GetComponent<Animator>().SetBool("triggr", false);

            // Uses level - 2, so this tag only works from level 2 on. For levels 5 and 6 it hides
            // the same target patientPosition pointed at.
            Target[levelScript.level - 2].gameObject.SetActive(false);
            GetComponent<NavMeshAgent>().enabled = false;
            StartCoroutine("Method");

            cube.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
    }

    /// <summary>
    /// Started after a "triggr" pickup. For levels 2, 3 and 6 it clears triggr, otherwise trigger.
    /// It then shows person and the Cube and sets returnToCube for Update.
    /// </summary>
    IEnumerator Method()
    {
        yield return new WaitForSeconds(.5f);
        if (levelScript.level == 6 || levelScript.level == 2 || levelScript.level == 3)
        {
            person.gameObject.SetActive(true);
            GetComponent<Animator>().SetBool("triggr", false);

            GetComponent<NavMeshAgent>().enabled = true;

            cube.gameObject.SetActive(true);
            returnToCube = true;

        }
        else
        {
            person.gameObject.SetActive(true);
            GetComponent<Animator>().SetBool("trigger", false);

            GetComponent<NavMeshAgent>().enabled = true;

            cube.gameObject.SetActive(true);
            returnToCube = true;

        }

       

    }
    /// <summary>
    /// StartCoroutine matches names exactly, so "method" and "Method" are separate coroutines. The
    /// lines after SetActive(false) still run, because there is no later yield.
    /// </summary>
    IEnumerator method()
    {
        yield return new WaitForSeconds(4);

        GetComponent<Animator>().SetBool("trigger", true);
        
        levlImage.gameObject.SetActive(true);

        GetComponent<NavMeshAgent>().enabled = false;

        gameObject.SetActive(false);
        Pause();
    }
    /// <summary>
    /// Waits 2 s, shows image and clears command 5, so Update stops re-sending the level5
    /// destination.
    /// </summary>
    IEnumerator function1()
    {
        yield return new WaitForSeconds(2f);
        image.gameObject.SetActive(true);

        levelScript.command = 0;
    }
   
    /// <summary>
    /// Used after the 5 s pickup on levels 1, 4 and 5. It restores IK and the box, re-enables the
    /// agent and shows the Cube, then returnToCube sends the helper back.
    /// </summary>
    IEnumerator Wait()
    {
        yield return new WaitForSeconds(5f);
        GetComponent<ikController1>().ikActive = true;
        box.gameObject.SetActive(true);
        GetComponent<Animator>().SetBool("trigger", false);

        GetComponent<NavMeshAgent>().enabled = true;

        cube.gameObject.SetActive(true);
        returnToCube = true;

       
    }

    /// <summary>
    /// Holds until levelScript.Awake resets the scale on the next scene load.
    /// </summary>
    void Pause()
    {
        Time.timeScale = 0;
    }
}
