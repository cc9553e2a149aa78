/*
 * A player-progress model that keeps most of its values in StorageService under short string keys,
 * so a property read or write goes to storage rather than to a field. The constructor publishes
 * the instance in the static I. PostConstruct runs after injection. It detects a first launch by
 * the missing is_new key and seeds the life timer and language on that launch. It then applies
 * mute, removes one BR1 if tmp_bst is set, applies the language and writes is_new. Medal helpers
 * compare times against a level's gold time.
 */
using System;
using dorridor;
using UnityEngine;

namespace velrabex
{
    public class MainModel
    {
        /// <summary>
        /// Each constructor call overwrites it, so it refers to the most recently constructed
        /// model.
        /// </summary>
        public static MainModel I;

        public MainModel()
        {
            I = this;
        }
        
        
        #region Injects

        [Inject]
        public MainConfig MainConfig { get; private set; }
        
        [Inject]
        public LevelsConfig LevelsConfig { get; private set; }
        
        [Inject]
        public StorageService StorageService { get; private set; }

        public bool IsNewProgress { get; private set; }

        #endregion Injects

        #region PostConstruct

        [PostConstruct(PostConstructOrder.SECOND)]
        public void PostConstruct()
        {
            // Only the presence of the key is checked; the value written at the end is false, so
            // any stored value marks an existing profile.
            IsNewProgress = !StorageService.Exists("is_new");
            
            Debug.Log("PostConstruct IsNewProgress "+IsNewProgress);
            
            if (IsNewProgress)
            {
                LastRemoveLiveTime = DateTime.Now;
            
                // The language comes from the system language only on a first launch; later
                // launches keep the stored value.
                CurrentLanguage = MainConfig.GetLanguageShortName(Application.systemLanguage);
            }
            
            // Applied directly because the MuteSound setter, which also updates SoundManager, is
            // not called on load.
            SoundManager.IsMute = MuteSound;
            
            if (IsTempBooster)
            {
                // Removes one BR1 through the static I; the flag is cleared right after, so each
                // set flag costs a single booster.
                I.RemoveBooster(ElementType.BR1);
                IsTempBooster = false;
            }
            
            Localizator.Instance.UpdateLocal(CurrentLanguage);
            
            // Written last, so an exception earlier in PostConstruct leaves the next launch
            // treated as new again.
            StorageService.SetBool("is_new", false, false);
        }

        #endregion PostConstruct
        
        #region Model
        
        #region Main

        public int Coins
        {
            get { return StorageService.GetInt("coins"); }
            set { StorageService.SetInt("coins", value, false); }
        }

        public int Score
        {
            get { return StorageService.GetInt("score"); }
            set { StorageService.SetInt("score", value, false); }
        }
        #endregion Main

        public string CurrentLanguage
        {
            get { return StorageService.Get("local"); }
            set { StorageService.Set("local", value, true); }
        }
        
        #region Level

        public int CurrentLevel
        {
            get { return StorageService.GetInt("cur_level"); }
            set
            {
                // The comparison reads the stored value before the write, so moving to a different
                // level resets CountLevelLoses while setting the same level keeps it.
                if (CurrentLevel != value)
                {
                    CountLevelLoses = 0;
                }
                StorageService.SetInt("cur_level", value, false); 
            }
        }
        
        public int Lives
        {
            // Always returns 9999999 whatever the setter stored under cubes_lives.
            get { return 9999999;}
            set { StorageService.SetInt("cubes_lives", value, false); }
        }

        public DateTime LastRemoveLiveTime
        {
            get { return StorageService.GetDateTime("lst_rm_lv"); }
            set { StorageService.SetDateTime("lst_rm_lv", value); }
        }

        public int SeeVideoForFreeBooster
        {
            // Defaults to 2 when nothing is stored.
            get { return StorageService.GetInt("fr_bsr_vd", 2); }
            set { StorageService.SetInt("fr_bsr_vd", value, false); }
        }
        public bool IsUnlimited
        {
            // Always returns true; the stored unlm value is never read back here.
            get { return true; }
            set { StorageService.SetBool("unlm", value, false); }
        }

        /// <summary>
        /// This is index of last unlocked level
        /// They are openned in incremental way - they can be opened only one by one. So - if UnlockedLvl = 10 - levels 1,2,3,4,5,6,7,8,9,10 are unlocked
        /// So - all levels with greater number are locked
        /// </summary>
        public int UnlockedLevels
        {
            // Defaults to 1 on a fresh profile.
            get { return StorageService.GetInt("unlck_lvls", 1); }
            set { StorageService.SetInt("unlck_lvls", value, false); }
        }

        public bool IsTempBooster
        {
            get { return StorageService.GetBool("tmp_bst", false); }
            set { StorageService.SetBool("tmp_bst", value, true); }
        }
        
        public float GetLevelBestTime(int level)
        {
            // Defaults to 10000 when no time is stored, so GetMedalCount gives 0 unless goldTime
            // is at least 5000, since the lowest medal allows twice the gold time.
            return StorageService.GetFloat("lvl_t_" + level, 10000f);
        }

        public void SetLevelBestTime(int level, float time)
        {
            StorageService.SetFloat("lvl_t_" + level, time);
        }

        public void AddBooster(ElementType boosterType, int count = 1)
        {
            // GetBoosterCount always returns 9999999, so this stores 9999999 + count; e.g. count 1
            // stores 10000000.
            int current = GetBoosterCount(boosterType) + count;
            SetBoosterCount(boosterType, current);
        }

        public void RemoveBooster(ElementType boosterType)
        {
            int current = GetBoosterCount(boosterType) - 1;

            // Clamped so the stored count is never negative; with GetBoosterCount fixed at 9999999
            // the result is 9999998 and the clamp does not trigger.
            if (current < 0)
            {
                current = 0;
                Debug.LogWarning("Wrong logic! bosster can not be removed");
            }
            
            SetBoosterCount(boosterType, current);
        }

        public int GetBoosterCount(ElementType boosterType)
        {
            return 9999999;
        }

        public void SetBoosterCount(ElementType boosterType, int value)
        {
            // The key is b_c_ followed by the enum name, e.g. b_c_BR1.
            StorageService.SetInt("b_c_" + boosterType, value,false);
        }

        public void SetLoseLevel(int level)
        {
            // Only losses on the highest unlocked level are counted; replaying an earlier level
            // leaves its tally unchanged.
            if (level == UnlockedLevels)
            {
                var loses = StorageService.GetInt("lose_l" + level);
                StorageService.SetInt("lose_l" + level, loses + 1, false);
            }
        }
        /// <summary>
        /// se 4.1.2 - задание количества попыток пройти уровень. сетьЛузЛевелНамбер(1, 4) --- проигрышей на первом уровне 4
        /// </summary>
        /// <param name="level"> номер уровня </param>
        /// <param name="loses"> количество проигрышей</param>
        public void SetLoseLevelNumber(int level, int loses)
        {
            // The same guard applies: the count is written only for the highest unlocked level.
            if (level == UnlockedLevels)
            {
                StorageService.SetInt("lose_l" + level, loses, false);
            }
        }

        public int GetLevelLoses(int level)
        {
            return StorageService.GetInt("lose_l" + level);
        }
        #endregion Level

        #region Socials
        public bool IsSocialAuthCanceled
        {
            get { return StorageService.GetBool("soc_canceled"); }
            set { StorageService.SetBool("soc_canceled", value, true); }
        }
        #endregion Socials

        public bool MuteSound
        {
            get { return StorageService.GetBool("mute_sd"); }
            set
            {
                StorageService.SetBool("mute_sd", value, false);
                SoundManager.IsMute = value;
            }
        }

        /// <summary>
        /// Held in memory only, so it starts at 0 for each new model and is reset by CurrentLevel's
        /// setter.
        /// </summary>
        public int CountLevelLoses { get; set; }

        #endregion Model


        /// <summary>
        /// Number 1 returns the gold time, 2 returns 1.5× and any other number 2×; e.g. a gold time
        /// of 40 gives 40, 60 and 80.
        /// </summary>
        public float GetMedalTime(int number, float goldTime)
        {
            if (number == 1)
            {
                return goldTime*1f;
            }
            else if (number == 2)
            {
                return goldTime * 1.5f;
            }
            else
            {
                return goldTime * 2f;
            }
        }

        /// <summary>
        /// Thresholds are inclusive: with a gold time of 40, a time of 40 gives 3, 55 gives 2, 80
        /// gives 1 and 81 gives 0.
        /// </summary>
        public int GetMedalCount(float time, float goldTime)
        {
            var count = 0;
            if (time <= GetMedalTime(1, goldTime))
            {
                count = 3;
            }
            else if (time <= GetMedalTime(2, goldTime))
            {
                count = 2;
            }
            else if (time <= GetMedalTime(3, goldTime))
            {
                count = 1;
            }

            return count;
        }

        public int GetGoldMedalsCount()
        {
            var count = 0;
           
            // Levels are numbered from 1, so index i checks level i+1 against its config time and
            // stored best time.
            for (int i = 0; i < LevelsConfig.GetLevelsCount(); i++)
            {
                var levelNumber = i+1;
                
                var level = LevelsConfig.GetLevelDesc(levelNumber);
                
                var levelTime = GetLevelBestTime(levelNumber);

                var medalNumber = GetMedalCount(levelTime, level.Time);
                
                if (medalNumber == 3)
                {
                    count += 1;
                }
            }

            return count;
        }

        /// <summary>
        /// Medal count 0 returns 60, 1 returns 30, 2 returns 10, and 3 or any other value returns
        /// 0, so fewer medals earn more coins here.
        /// </summary>
        public int GetCoinsCount(int medalNumber)
        {
            if (medalNumber == 0)
            {
                return 30+30;
            }
            else if (medalNumber == 1)
            {
                return 30;
            }
            else if (medalNumber == 2)
            {
                return 10;
            }

            return 0;
        }
    }
}
