/*
 * Builds a set of AudioSources for the mini game, keyed by name, and plays, pauses and queries
 * them by that name. Awake keeps the first instance in the static Instance. Start then loads one
 * AudioClip per listed name from Resources, wraps each clip in a Sound, gives every Sound its own
 * AudioSource on this GameObject and starts the background music. Lookups are linear searches by
 * exact name: an unknown name makes Play return silently, while the other queries log it and
 * return false or zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MiniGame
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Each entry serves both as the Sound's name and as the Resources path passed to
        /// Resources.Load. A name with no matching clip still produces a Sound, but its clip is
        /// null.
        /// </summary>
        List<string> soundsList = new List<string>
        {
            "backgroundmusic", "clickOnX", "thank", "victory", "candy_section", "clickOnIcon", "see_you_next_time", "supermarket", "delivery",
            "congratulations", "cool", "excellent", "goodjob", "hurray", "super_duper", "thats_the_best", "you_did_it", "you_havent_missed",
            "blue", "candyHitCup", "candyHitSlider", "candymachine", "clickButtonCandy", "green", "orange", "press_the_button", "purple", "red", "yellow",
            "_are_packaged", "cheese", "conveyorsoundeffect", "correct", "drag_the_food_to_the_right_box", "incorrect", "sausage",
            "motobike", "lets_go", "thank_you", "checkout", "scan_barcode",
            "apple", "banana", "bread", "carrot", "juice", "mango", "milk", "mushroom", "onion", "peach", "tomato", "watermelon",
            "today_we_have_bought"
        };

        /// <summary>
        /// Start appends to this list rather than replacing it, so any entries set in the Inspector
        /// are kept and also get an AudioSource.
        /// </summary>
        public List<Sound> sounds = null;
        string[] congratsSoundsName = { "congratulations", "cool", "excellent", "goodjob", "hurray", "super_duper", "thats_the_best", "you_did_it", "you_havent_missed" };
        string[] cantPlayWhenGameDoneSoundsName = { "candyHitCup", "candyHitSlider", "candymachine", "clickButtonCandy", "conveyorsoundeffect"};

        public static AudioManager Instance
        {
            get;
            private set;
        }

        void Start()
        {
            if (sounds == null)
            {
                sounds = new List<Sound>();
            }

            foreach (string soundName in soundsList)
            {
                Sound sound = new Sound();
                sound.name = soundName;

                var audioClip = Resources.Load<AudioClip>(soundName);
                sound.audioClip = audioClip;

                // Only these two names loop, at volume 0.3. Every other sound plays once at full
                // volume.
                if(soundName == "backgroundmusic" || soundName == "conveyorsoundeffect")
                {
                    sound.volume = 0.3f;
                    sound.loop = true;
                }
                else
                {
                    sound.volume = 1f;
                    sound.loop = false;
                }

                sound.pitch = 1f;

                sounds.Add(sound);
            }


            // Runs over the whole list, Inspector entries included, so each Sound owns a separate
            // AudioSource and can play at the same time as the others.
            foreach (Sound s in sounds)
            {
                s.audioSource = gameObject.AddComponent<AudioSource>();
                s.audioSource.clip = s.audioClip;
                s.audioSource.volume = s.volume;
                s.audioSource.pitch = s.pitch;
                s.audioSource.loop = s.loop;
            }

            Play("backgroundmusic");
        }

        private void Awake()
        {
            // Destroy(this) removes only this duplicate component and leaves the GameObject and
            // the existing Instance untouched.
            if (Instance != null && Instance != this)
            {
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }

        public float PlayCongratSound()
        {
            // The int overload of Random.Range excludes its upper bound, so the index runs from 0
            // to 8 across the nine congratulation names.
            int randomSoundIndex = UnityEngine.Random.Range(0, congratsSoundsName.Length);
            string soundName = congratsSoundsName[randomSoundIndex];

            Play(soundName);

            // Returns the chosen clip's length in seconds, or 0 if the name has no Sound.
            return GetSoundLength(soundName);
        }

        public void Play(string soundName)
        {
            Sound s = GetSoundByName(soundName);

            if (s == null)
                return;

            // AudioSource.Play restarts the clip from its beginning if it is already playing.
            s.audioSource.Play();
        }

        public Sound GetSoundByName(string soundName)
        {
            // Returns the first Sound whose name matches exactly, or null. Inspector entries come
            // first in the list, so they win over a loaded Sound with the same name.
            return sounds.Find(sound => sound.name == soundName);
        }

        bool CantPlaySoundWhenGameDone(string soundName)
        {
            foreach (string sound in cantPlayWhenGameDoneSoundsName)
            {
                if(sound == soundName)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsPlaying(string soundName)
        {
            Sound s = GetSoundByName(soundName);

            if (s == null)
            {
                Debug.Log($"Can't find sound: {soundName}");
                return false;
            }

            return s.audioSource.isPlaying;
        }

        public void Pause(string soundName)
        {
            Sound s = GetSoundByName(soundName);
            
            if (s == null)
            {
                Debug.Log($"Can't find sound: {soundName}");
                return;
            }

            s.audioSource.Pause();
        }

        public float GetSoundLength(string soundName)
        {
            Sound s = GetSoundByName(soundName);

            if (s == null)
            {
                Debug.Log($"Can't find sound: {soundName}");
                return 0.0f;
            }

            return s.audioSource.clip.length;
        }
    }
}
