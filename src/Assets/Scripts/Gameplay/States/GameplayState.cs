/*
 * Runs a level from start to result. StartState activates the player at the scenery's position for
 * the level and sets up movement, rules and spawners from the level config. It then pushes a
 * tutorial or rules overlay on top. Each UpdateState refreshes the HUD and checks win rules before
 * lose rules. The first hit starts a coroutine that waits and then replaces this state with
 * SuccessState or FailureState. Freeze, unfreeze and finish control time scale and weapon audio,
 * and FinishState clears every manager set up here.
 */
using System.Collections;
using Common.Managers;
using Common.Managers.Audio;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.Utils;
using Gameplay.Audio;
using Gameplay.Enemies;
using Gameplay.Enemies.Movements;
using Gameplay.Player;
using Gameplay.Rules;
using UnityEngine;

namespace Gameplay.States
{
    public class GameplayStateStartParameter : StartParameter
    {
        public LevelConfig levelConfig;
        public Scenery scenery;
    }

    public class GameplayState : UIConnectedState<GameplayStateConnector>
    {
        private LevelConfig levelConfig;

        private Player.Player player;
        private LevelsManager levelsManager;
        private RulesManager rulesManager;
        private MovementsManager movementsManager;
        private EnemiesSpawnersManager spawnersManager;
        private MixersManager mixersManager;
        private AchievementsManager achievementsManager;

        /// <summary>
        /// Set when a result is found so later frames do not start a second finish coroutine. The
        /// coroutines clear it, because StartState does not reset it.
        /// </summary>
        private bool waitingToFinish;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);

            // The parameter must be a GameplayStateStartParameter carrying both a level config and
            // a scenery.
            GameplayStateStartParameter gameplayParameter = parameter as GameplayStateStartParameter;
            
            this.levelConfig = gameplayParameter.levelConfig;
            Scenery scenery = gameplayParameter.scenery;

            player = MonoBehaviourSingleton<Player.Player>.get;
            levelsManager = Manager.Get<LevelsManager>();
            rulesManager = Manager.Get<RulesManager>();
            movementsManager = Manager.Get<MovementsManager>();
            spawnersManager = Manager.Get<EnemiesSpawnersManager>();
            mixersManager = Manager.Get<MixersManager>();
            achievementsManager = Manager.Get<AchievementsManager>();

            var playerTransform = scenery.GetPlayerPositionTransformForLevelNo(levelConfig.levelNo);
            // The player is activated before movementsManager receives its transform, and rules
            // are initialized before the connector first reads them.
            player.ActivateWith(playerTransform, levelConfig.wind);
            player.SetBloomIntensity(scenery.bloomIntensity);
            movementsManager.InitializeWith(player.transform);
            rulesManager.InitializeWithRules(levelConfig.GetWinRules(), levelConfig.GetLoseRules());
            rulesManager.ApplyRulesToGameplayConnector(connector);
            // The level's wind value also drives the HUD indicator; zero hides it.
            connector.SetWind(levelConfig.wind);

            // The weapon is unmuted here because FreezeState and FinishState leave it muted.
            mixersManager.UnmuteWeapon();
            
            foreach (EnemiesSpawnConfiguration spawnConfiguration in levelConfig.enemies)
            {
                // Each spawn configuration is validated before being registered with the spawners
                // manager.
                spawnConfiguration.AssertProperlyConfigurated();
                spawnersManager.AddSpawnConfiguration(spawnConfiguration);
            }
            
            connector.onPauseButtonClicked = OnPause;
            
            // The tutorial or rules overlay is pushed above this state rather than replacing it.
            if (levelConfig.showsTutorial)
            {
                Manager.Get<StateMachineManager>().PushState<TutorialState>();
            }
            else
            {
                StateMachineManager stateMachineManager = Manager.Get<StateMachineManager>();
                DisplayRulesStateStartParameter displayRulesStateParameter = new DisplayRulesStateStartParameter { levelConfig = this.levelConfig };
                stateMachineManager.PushState<DisplayRulesState>(displayRulesStateParameter);
            }

            achievementsManager.NotifyNewSession();

            if (Manager.Get<ModelManager>().HasToShowAdForState(this))
            {
                Manager.Get<HeyzapManagerV2>().ShowInterstitialAd(AdsContext.StateToStringId(this));
            }
            
            // Level 39 plays the dance music and turns on the player's disco light. Every other
            // level turns the light off so it does not stay on from an earlier play of level 39.
            if (levelConfig.levelNo == 39)
            {
                PlayEasterEggMusic();
                player.discoLight.SetActive(true);
            }
            else
            {
                player.discoLight.SetActive(false);
            }
        }

        private void PlayEasterEggMusic()
        {
            AudioClip clip = Manager.Get<ClipsManager>().GetClipFor(GameSound.DANCE_MUSIC);
            // The volume is fixed at 0.5 instead of coming from mixer settings.
            Sound eggSound = new Sound()
            {
                clip = clip,
                volumeFrom = Sound.EVolumeFrom.MANUAL,
                volume = 0.5f,
                panStereoFrom = Sound.EPanStereoFrom.MANUAL,
            };
            eggSound.Play();
        }
       
        private void OnPause()
        {
            StateMachineManager stateMachineManager = Manager.Get<StateMachineManager>();
            PauseStateStartParameter parameter = new PauseStateStartParameter
            {
                levelConfig = levelConfig
            };
            stateMachineManager.PushState<PauseState>(parameter);
        }

        public override void UpdateState()
        {
            base.UpdateState();
            
            // The HUD is refreshed every frame, including while a finish coroutine is waiting.
            rulesManager.ApplyRulesToGameplayConnector(connector);

            if (!waitingToFinish)
            {
                
                // Win is checked first, so if win and lose rules both hold in the same frame the
                // level counts as won.
                if (rulesManager.CheckWinRules())
                {
                    StartCoroutine(SuccessCoroutine());
                    player.HideWeapon();
                    waitingToFinish = true;
                }
                else if (rulesManager.CheckLoseRules())
                {
                    StartCoroutine(FailureCoroutine());
                    player.HideWeapon();
                    waitingToFinish = true;
                }
            }
        }

        private IEnumerator SuccessCoroutine()
        {
            // A win found here is final; it is not rechecked after the wait.
            yield return StartCoroutine(Enumerators.WaitForRealSeconds(GlobalConfig.get.beforeSuccessWaitDuration));
            
            Success();
            waitingToFinish = false;
        }

        private IEnumerator FailureCoroutine()
        {
            waitingToFinish = true;
            yield return StartCoroutine(Enumerators.WaitForRealSeconds(GlobalConfig.get.beforeFailureWaitDuration));
            
            // After the failure delay the win rules are checked again. If a lose rule fired but
            // the win condition became true during the wait, the level still ends as a success.
            if (rulesManager.CheckWinRules())
                Success();
            else
                Failure();
            
            waitingToFinish = false;
        }
        
        private void Success()
        {
            // Achievements and level progress are updated before the state switch, which finishes
            // this state.
            achievementsManager.NotifyLevelFinished(levelConfig.levelNo, true);
            
            levelsManager.FinishedLevel(levelConfig, rulesManager.stats);
            
            StateMachineManager stateMachineManager = Manager.Get<StateMachineManager>();
            SuccessStateStartParameter parameter = new SuccessStateStartParameter
            {
                levelConfig = this.levelConfig,
                stats = this.rulesManager.stats,
                rankingPlay = RankingsIdentifiers.RankingsEnabledForLevelNo(levelConfig.levelNo)
            };
            // SetState replaces gameplay, so FinishState runs and tears the level down.
            stateMachineManager.SetState<SuccessState>(parameter);
        }

        private void Failure()
        {
            achievementsManager.NotifyLevelFinished(levelConfig.levelNo, false);
            
            levelsManager.FailedLevel(levelConfig);

            StateMachineManager stateMachineManager = Manager.Get<StateMachineManager>();
            FailureStateStartParameter parameter = new FailureStateStartParameter
            {
                levelConfig = levelConfig,
                stats = rulesManager.stats,
                rankingPlay = RankingsIdentifiers.RankingsEnabledForLevelNo(this.levelConfig.levelNo),
                loseDescription = rulesManager.GetLoseDescription()
            };
            stateMachineManager.SetState<FailureState>(parameter);
        }

        public override void FreezeState()
        {
            base.FreezeState();
            mixersManager.MuteWeapon();
            // Pausing stops game time and silences the weapon; UnfreezeState undoes both in
            // reverse order.
            TimeScaleHelper.value = 0f;
        }
        
        public override void UnfreezeState()
        {
            TimeScaleHelper.value = 1f;
            mixersManager.UnmuteWeapon();
            base.UnfreezeState();
        }
        
        public override void FinishState()
        {
            // Time scale is left at 0 on exit, and StartState here does not restore it.
            TimeScaleHelper.value = 0f;
            
            mixersManager.MuteWeapon();
            
            // Spawners, movements and rules are cleared before the player is deactivated and
            // shooting is cleared.
            spawnersManager.Clear();
            movementsManager.Clear();
            rulesManager.Clear();
            
            player.Deactivate();
            Manager.Get<ShootingManager>().Clear();
            
            base.FinishState();
        }

        /// <summary>
        /// Lets other code trigger the death overlay without holding a reference to the connector.
        /// </summary>
        public void ShowDeathAnimation()
        {
            connector.ShowDeathAnimation();
        }
    }
}
