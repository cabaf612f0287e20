using UnityEngine;
using System;
using com.quaretra.superstar.app.util;
using com.quaretra.superstar.app.control;

namespace com.quaretra.superstar.app
{
	public class Restart : MonoBehaviour
	{
		#region Public
		/// <summary>
		/// Restarting process status.
		/// </summary>
		/// <value><c>true</c> if is restarting; otherwise, <c>false</c>.</value>
		public static bool IsRestarting { get; private set; }

		/// <summary>
		/// Generation counter of restart process.
		/// </summary>
		/// <value>The generation.</value>
		public static int Generation { get; private set; }
		
		/// <summary>
		/// Set game restart...
		/// </summary>
		public static void Open()
		{
			// Repeated calls during a restart are ignored until Complete clears the flag.
			if (IsRestarting)
				return;
			
			IsRestarting = true;
			
			Application.LoadLevel("Restart");
		}
		
		private static void Complete()
		{
			IsRestarting = false;
			
			Generation++;
		}
		#endregion

		#region Private
		private int FrameCount = 0;
		private GameObject MainObj = null;
		#endregion
		
		#region Initialize & Shutdown
		void Awake()
		{
			// This object has to survive the scene load in step 1, since it destroys itself only
			// at frame 30.
			DontDestroyOnLoad(this.gameObject);

			if (Startup.Instance)
				MainObj = Startup.Instance.gameObject;
		}
		#endregion
		#region Event
		void Start()
		{
			// 시스템 종료.
			SystemControl.Close();
		}

		/// <summary>
		/// The steps run ten frames apart so each scene load and destroy can settle before memory
		/// is unloaded; the generation is raised only after the last step.
		/// </summary>
		void Update()
		{
			FrameCount++;

			if (FrameCount == 10)
			{	// 단계 1. 불 씬 변경.
				Application.LoadLevel(0);

				Resources.UnloadUnusedAssets();
				GC.Collect();
			}

			else if (FrameCount == 20)
			{	// 단계 2. 메인 게임 오브젝트 삭제.
				if (MainObj)
				{
					Destroy(MainObj);
				}

				Resources.UnloadUnusedAssets();
				GC.Collect();
			}

			else if (FrameCount == 30)
			{	// 단계 3. 재시작 게임 오브젝트 삭제.
				Destroy(gameObject);

				Resources.UnloadUnusedAssets();
				GC.Collect();

				Complete();
			}
		}
		#endregion
	}
}
