/*
 * Tracks lives against a timed recharge. Losing a life stamps the current time, and whole recharge
 * periods elapsed since that stamp become lives again, up to MAX_RECHARGED_LIVES. AddLives moves
 * the stamp forward by the periods it uses, so leftover seconds carry over.
 */
using System;

namespace velrabex
{
    public class GameController
    {
        [Inject]
        public MainModel MainModel { get; private set; }

		[Inject]
		public MainConfig MainConfig { get; private set; }

        public void Init()
        {
        }

        private void OnTick()
        {            
        }

        public void DeInit()
        {
        }
        
        public void RemoveLive()
        {            
            if(MainModel.IsUnlimited)
                return;

            MainModel.Lives--;
            MainModel.LastRemoveLiveTime = DateTime.Now;
        }

        public void UpdateLives()
        {
            int missingLives = MainConfig.MAX_RECHARGED_LIVES - MainModel.Lives;
            if(missingLives <= 0)
                return;

            // Example: with RECHARGE_TIME 300, Lives 3 and MAX 5, 700 elapsed seconds give 2
            // lives, which is within the 2 missing. AddLives then moves the stamp 600 s forward
            // and keeps the extra 100 s.
            var seconds = (DateTime.Now - MainModel.LastRemoveLiveTime).TotalSeconds;
            int lives = ((int)seconds) / MainConfig.RECHARGE_TIME;
            
            if(lives > missingLives)
                lives = missingLives;

            AddLives(lives);
        }

        /// <summary>
        /// Credits any finished periods and then returns the seconds left in the current one. For
        /// example, 350 s elapsed with RECHARGE_TIME 300 adds one life and returns 250.
        /// </summary>
        public double GetRechargeTime()
        {
            int missingLives = MainConfig.MAX_RECHARGED_LIVES - MainModel.Lives;
            if(missingLives <= 0)
                return 0;

            var seconds = (DateTime.Now - MainModel.LastRemoveLiveTime).TotalSeconds;
            int lives = ((int)seconds) / MainConfig.RECHARGE_TIME;
            if(lives > missingLives)
                lives = missingLives;
            if(lives > 0)
            {
                AddLives(lives);
                seconds -= lives * MainConfig.RECHARGE_TIME;
            }

            return MainConfig.RECHARGE_TIME - seconds;
        }

        public void AddLives(int lives)
        {
            MainModel.LastRemoveLiveTime = MainModel.LastRemoveLiveTime.AddSeconds(MainConfig.RECHARGE_TIME * lives);
            MainModel.Lives += lives;
        }
    }
}
