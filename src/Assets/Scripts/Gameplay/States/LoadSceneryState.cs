/*
 * Moves from the current scene into a level. StartState records the existing Scenery, stops music
 * and schedules the load. OnGUI then loads the level's scene once after a short real-time delay.
 * UpdateState polls until a Scenery other than the recorded one exists, then replaces this state
 * with GameplayState, handing it the level config and that scenery.
 */
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;
using Gameplay.Audio;
using UnityEngine;

namespace Gameplay.States
{
    public class LoadSceneryStateStartParameter : StartParameter
    {
        public LevelConfig levelConfig;
    }

    public class LoadSceneryState : UIConnectedState<LoadSceneryStateConnector>
    {
        private LevelConfig levelConfig;

        /// <summary>
        /// The scenery found at start; it tells the old scene's object apart from the one in the
        /// newly loaded scene.
        /// </summary>
        private Scenery lastScenery;
        private Scenery scenery;

        private float loadIn;
        private bool waitingToLoad;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            // The parameter must be a LoadSceneryStateStartParameter.
            this.levelConfig = (parameter as LoadSceneryStateStartParameter).levelConfig;

            this.lastScenery = FindObjectOfType(typeof(Scenery)) as Scenery;

            // Desactivamos el sonido a la espera de cargar la nueva escena (p.e. evita que la música del menú siga sonando hasta que cargue la escena del gameplay)
            Manager.Get<MusicManager>().Stop();
            
            // The load is deferred to the first OnGUI call at least 0.01 s of real time after
            // start, rather than happening inside StartState.
            loadIn = Time.realtimeSinceStartup + 0.01f;
            waitingToLoad = true;
            
            if (Manager.Get<ModelManager>().HasToShowAdForState(this))
            {
                Manager.Get<HeyzapManagerV2>().ShowInterstitialAd(AdsContext.StateToStringId(this));
            }
        }

        private void OnGUI()
        {
            // OnGUI can run several times per frame, so waitingToLoad limits the load to one per
            // start.
            if (Time.realtimeSinceStartup > loadIn && waitingToLoad)
            {
                Load();
                waitingToLoad = false;
            }
        }

        private void Load()
        {
            // The level number is recorded before the scene load begins.
            Manager.Get<LevelsManager>().lastPlayedLevelNo = levelConfig.levelNo;
            Application.LoadLevel(levelConfig.sceneName);
        }

        public override void UpdateState()
        {
            // Esperamos a que la escena sea cargada para acceder al Scenery y cambiar al estado del gameplay
            
            if (scenery == null || scenery == lastScenery)
            {
                // Searching continues while no scenery exists or only the recorded old one is
                // found.
                scenery = FindObjectOfType(typeof(Scenery)) as Scenery;
            }
            else
            {
                GameplayStateStartParameter parameter = new GameplayStateStartParameter
                {
                    levelConfig = this.levelConfig,
                    scenery = this.scenery
                };
                Manager.Get<StateMachineManager>().SetState<GameplayState>(parameter);
                
                // Cleared after the switch so the next start searches again instead of reusing
                // this scenery.
                scenery = null;
            }
        }
    }
}
