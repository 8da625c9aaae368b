/*
 * Acts as the camera-trigger front end for one spawn area. Whichever group component sits on the
 * same object is told to wake when a CameraTrigger collider enters the box and to sleep when it
 * leaves, checked in the order AIGroup, AISimpleGroup, ActorGroup. With no group component, Actor
 * or ActorCrocodile children are found in Awake, handed the box as their steering area, put to
 * sleep in Start, and then woken or slept directly. An optional AudioSource on the object plays on
 * entry when something was woken and is disabled on exit.
 */
using UnityEngine;

[AddComponentMenu("AI/AISpawner")]
[RequireComponent(typeof(BoxCollider))]
public class AISpawner : MonoBehaviour
{
    ActorCrocodile[] crocActors;
    Actor[] actors;

    private AIGroup _group;
    private AISimpleGroup _simpleGroup;
    private ActorGroup _actorGroup;
    private BoxCollider steeringBox;
    private AudioSource shoalAudio;

    /// <summary>
    /// Unity editor Reset sets up a freshly added spawner with the Spawner layer and a default
    /// 20×14×2 trigger box. When no AIGroup is present it also sets the Spawner name and tag.
    /// </summary>
    void Reset()
    {
        this.gameObject.layer = LayerMask.NameToLayer("Spawner");
        if (GetComponent<AIGroup>() == null)
        {
            this.name = "Spawner";
            this.tag = "Spawner";
        }

        var box = GetComponent<BoxCollider>();
        box.size = new Vector3(20f, 14f, 2f);
        box.isTrigger = true;
    }

    void Awake()
    {
        shoalAudio = GetComponent<AudioSource>();

        steeringBox = GetComponent<BoxCollider>();
        _group = GetComponent<AIGroup>();
        _simpleGroup = GetComponent<AISimpleGroup>();
        _actorGroup = GetComponent<ActorGroup>();

        // Only the simple group receives the box here; when an AIGroup exists it is left alone.
        if (_group == null && (_simpleGroup != null && steeringBox != null))
        {
            _simpleGroup.SteeringBox = steeringBox;
        }

        // Fish are standing alone, they aren't inside a group, check children for their actor component and set it up.
        if (_group == null && _simpleGroup == null && _actorGroup == null)
        {
            crocActors = GetComponentsInChildren<ActorCrocodile>();
            foreach (var fish in crocActors)
            {
                fish.SteeringBox = steeringBox;
            }
            // Plain Actor children are gathered only when no crocodile is found. So when any
            // crocodile is present, actors stays null and the methods that walk it do nothing.
            if (crocActors.Length == 0)
            {
                actors = GetComponentsInChildren<Actor>();
                foreach (var fish in actors)
                {
                    fish.SteeringBox = steeringBox;
                }
            }
        }
    }

    void Start()
    {
        // Starts standalone actors asleep; they stay that way until a camera trigger enters.
        if (_group == null && _simpleGroup == null && _actorGroup == null)
        {
            if (actors != null)
            {
                foreach (var go in actors)
                {
                    go.ActorSleep();
                }
            }
            if (crocActors != null)
            {
                foreach (var go in crocActors)
                {
                    go.ActorSleep();
                }
            }
        }
    }

    public void RepositionActors()
    {
        // Only the Actor array is repositioned; crocodile actors are not touched. The null check
        // uses Unity's overload, so destroyed actors are skipped.
        if (actors != null)
        {
            foreach (Actor actor in actors)
            {
                if (actor != null)
                {
                    actor.ActorReposition();
                }
            }
        }
    }

    public void ForceSleepActors()
    {
        if (actors != null)
        {
            foreach (Actor actor in actors)
            {
                if (actor)
                {
                    // The count is forced to 1 before OnActorSleep, regardless of how many
                    // activations the actor had collected.
                    actor.ActivateCount = 1;
                    actor.OnActorSleep();
                }
            }
        }
        if (crocActors != null)
        {
            foreach (ActorCrocodile actor in crocActors)
            {
                if (actor)
                {
                    actor.ActivateCount = 1;
                    actor.OnActorSleep();
                }
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        // Fish spawn when inside the camera.
        if (other.gameObject.layer == LayerMask.NameToLayer("CameraTrigger"))
        {
            bool playShoalAudio = false;
            if (_group != null)
            {
                _group.OnGroupAwaken();
                // Audio is requested only if the group still has units left; a shoal reduced to
                // zero stays silent.
                if (_group.shoalSize != 0)
                {
                    playShoalAudio = true;
                }
            }
            else if (_simpleGroup != null)
            {
                _simpleGroup.OnGroupAwaken();
                if (_simpleGroup.shoalSize != 0)
                {
                    playShoalAudio = true;
                }
            }
            else if (_actorGroup != null)
            {
                _actorGroup.OnGroupAwaken();
                if (_actorGroup.shoalSize != 0)
                {
                    playShoalAudio = true;
                }
            }
            else
            {
                if (actors != null)
                {
                    foreach (Actor go in actors)
                    {
                        // Set fish to active again.
                        go.OnActorAwaken();
                        // For standalone actors, audio plays whenever at least one actor exists.
                        playShoalAudio = true;
                    }
                }
                if (crocActors != null)
                {
                    foreach (ActorCrocodile go in crocActors)
                    {
                        // Set fish to active again.
                        go.OnActorAwaken();
                        playShoalAudio = true;
                    }
                }
            }

            if (playShoalAudio && shoalAudio != null)
            {
                // Re-enabling is needed because OnTriggerExit disables the source.
                shoalAudio.enabled = true;
                shoalAudio.Play();
            }
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("CameraTrigger"))
        {
            // Fish sleep when camera moves away from our spawner.

            if (_group != null)
            {
                _group.OnGroupSleep();
            }
            else if (_simpleGroup != null)
            {
                _simpleGroup.OnGroupSleep();
            }
            else if (_actorGroup != null)
            {
                _actorGroup.OnGroupSleep();
            }
            else
            {
                if (crocActors != null)
                {
                    foreach (ActorCrocodile actor in crocActors)
                    {
                        if (actor)
                        {
                            actor.OnActorSleep();
                        }
                    }
                }
                if (actors != null)
                {
                    foreach (Actor actor in actors)
                    {
                        if (actor)
                        {
                            actor.OnActorSleep();
                        }
                    }
                }
            }

            if (shoalAudio != null)
            {
                // Audio is switched off on every exit, without checking whether it was started.
                shoalAudio.enabled = false;
            }
        }
    }

}
