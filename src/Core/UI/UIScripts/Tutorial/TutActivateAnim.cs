/*
 * Shows an animation or object only while the tutorial is running and every listed Requirement
 * matches the current tutorial progress. It re-checks each physics step and destroys its
 * GameObject once the tutorial ends.
 */
using System;
using System.Collections.Generic;
using Game.Code.Core.AppData;
using UnityEngine;

namespace Game.Code.Core.UI.UIScripts.Tutorial
{
    public class TutActivateAnim : MonoBehaviour
    {
        public List<Requirement> Requirements;
        public Animation animation;
        public GameObject animObject;

        void Start ()
        {
            // Outside the tutorial, the component is disabled and its whole GameObject is
            // destroyed at start.
            enabled = ApplicationData.IsTutorial;
            if (!enabled) Destroy(gameObject);
        }

        private void FixedUpdate()
        {
            if (!ApplicationData.IsTutorial)
            {
                Destroy(gameObject);
                return;
            }

            // Checking stops at the first mismatch. An empty list leaves requirementsMet false, so
            // nothing is shown.
            bool requirementsMet = false;
            foreach (Requirement requirement in Requirements)
            {
                // The flags are checked in the order hospital, restaurant, playground, so the
                // first flag that is set picks which counter is compared; with none set, state is
                // compared with CurrentState.
                if (requirement.hospital)
                {
                    if (AppData.Tutorial.Instance.HospitalState == requirement.state)
                        requirementsMet = true;
                    else
                        requirementsMet = false;
                }
                else if (requirement.restaurant)
                {
                    if (AppData.Tutorial.Instance.RestaurantState == requirement.state)
                        requirementsMet = true;
                    else
                        requirementsMet = false;
                }
                else if (requirement.playground)
                {
                    if (AppData.Tutorial.Instance.PlaygroundState == requirement.state)
                        requirementsMet = true;
                    else
                        requirementsMet = false;
                }
                else
                {
                    if (AppData.Tutorial.Instance.CurrentState == requirement.state)
                        requirementsMet = true;
                    else
                        requirementsMet = false;
                }
                if (!requirementsMet)
                    break;
            }
            // When animObject is set, it is simply toggled. Otherwise the animation's own
            // GameObject is toggled and the animation is played or stopped. With neither assigned,
            // nothing happens.
            if (animObject == null)
            {
                if (animation != null)
                {
                    animation.gameObject.SetActive(requirementsMet);
                    if (requirementsMet)
                        animation.Play();
                    else
                        animation.Stop();
                }
            }
            else
                animObject.SetActive(requirementsMet);
        }
    }

    /// <summary>
    /// One condition: state is the value a tutorial counter must equal, and the flags choose which
    /// counter.
    /// </summary>
    [Serializable]
    public class Requirement
    {
        public int state;
        public bool hospital;
        public bool restaurant;
        public bool playground;
    }
}
