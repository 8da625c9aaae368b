using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void LauncherMakesOnePersistentSystemObject()
		{
			Scenes.Start(SystemLanguage.English);
			Engine.RunFrames(5);

			GameObject system = GameObject.Find("_System");
			Assert.NotNull(system);
			Assert.Single(Object.FindObjectsOfType<FTCore>());
			Assert.Null(GameObject.Find("_Launcher"));
			Assert.Same(system.GetComponent<FTCore>(), FTCore.Instance);

			Engine.RegisterScene("Empty", () => { });
			Engine.LoadScene("Empty");
			Assert.Same(system, GameObject.Find("_System"));
			Assert.Empty(Engine.Errors);
		}
	}

	public class LocaleTests
	{
		[Fact]
		public void DeviceLanguagePicksTheTable()
		{
			Engine.Language = SystemLanguage.French;
			Locale.GetSystemLanguage();
			Assert.Equal("UN POISSON N'EST PAS UNE ISLE", Locale.Text(Locale.L.TIP_0));

			Engine.Language = (SystemLanguage)22;
			Locale.GetSystemLanguage();
			Assert.Equal("EXIT GAME?", Locale.Text(Locale.L.EXIT_GAME));
		}
	}
}
