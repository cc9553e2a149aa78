/*
 * Runs the startup screen. The build version is shown only in debug builds. After 2 s it tries
 * social sign-in, unless the player cancelled it earlier. Hide then sends a new player straight
 * into level 1 and everyone else to the home screen. A 10 s timeout also calls Hide if sign-in has
 * not answered. Hide kills both sequences and removes the sign-in listener.
 */
namespace velrabex
{
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	using dorridor;
	using PSUI;
	using strange.extensions.mediation.impl;
	
	public class LauncherScreen : View
	{
		[Inject]
		public SocialService SocialService{ get; private set; }
		
		[Inject]
		public MainModel MainModel{ get; private set; }
		
		[Inject]
		public StartLevelSignal StartLevelSignal { get; private set; }

		[SerializeField]
		Text _version;
		
		object ANIMATION = UniqueAnimationId.Get();
		
		protected override void Awake()
		{
			base.Awake();
			

			if(Debug.isDebugBuild)
			{
				_version.text = CurrentBundleVersion.version;
			}
			else
			{
				_version.enabled = false;
			}
		}
		
		protected override void Start()
		{
			base.Start();
			
			// The timeout and the step delay share the ANIMATION id, so one Kill in Hide or
			// OnDestroy stops both.
			DOTween.Sequence()
				   .SetId(ANIMATION)
				   .AppendInterval(10f) // if timeout
			       .AppendCallback(()=>{
					Debug.Log("Launch timeout");
					Hide();
		        });			
						
			Step1();
		}
		
		
		void Step1()
		{
			Debug.Log("Launch Step1");
			
			DOTween.Sequence()
				   .SetId(ANIMATION)
				   .AppendInterval(2f)
			       .AppendCallback(()=>{
					Step2();
		        });
		}
		
		void Step2()
		{
			Debug.Log("Launch Step2");
			
 			SocialServiceAuthentication();
		}

		void Step3()
		{
			Debug.Log("Launch Step3");
			
 			Hide();
		}		
		
	    public void SocialServiceAuthentication()
	    {
			Debug.Log("Launch SocialServiceAuthentication");
			
	        SocialService.SignalAuthentication.AddListener(OnAuthentificationEnd);
	        
	        // When sign-in was cancelled before, it skips the attempt and continues at once. The
	        // listener added above is removed by Hide.
	        if(!MainModel.I.IsSocialAuthCanceled)
	        {
	            SocialService.SingIn(true);
	        }
	        else
	        {
	            Step3();
	        }
	    }
		
	    public void OnAuthentificationEnd(bool success)
	    {
			Debug.Log("OnAuthentificationEnd success " + success);
			// Removes itself, so a later authentication signal does not run Step3 again.
			SocialService.SignalAuthentication.RemoveListener(OnAuthentificationEnd);
			
	        Step3();
	    }
	    
	    void Hide()
	    {
		    // Stops the timeout and step sequences and the sign-in listener so Hide does not run a
		    // second time.
		    DOTween.Kill(ANIMATION);
		    SocialService.SignalAuthentication.RemoveListener(OnAuthentificationEnd);
	
	    	// A new progress skips the home screen: the launcher is hidden and level 1 starts
	    	// directly.
	    	if(MainModel.IsNewProgress)
	    	{
	            PSManager.I.HideScreen();
	    		StartLevelSignal.Dispatch(1);
	    	}
	    	else
	    	{
	    		PSManager.I.ShowScreen(PSScreenType.HomeScreen);
	    	}
	    }
		
		protected override void OnDestroy()
		{
			DOTween.Kill(ANIMATION);
			
			base.OnDestroy();
		}
	}
}
