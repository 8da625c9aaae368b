/*
 * Boots the game through the host's Scenes and Engine and checks two things. The launcher must
 * leave exactly one persistent _System object, holding FTCore.Instance, that survives a scene
 * load. Locale must pick its text table from Engine.Language. The assembly attribute stops tests
 * from running at once, because they all share the static Engine and the game's singletons.
 */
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
			// Five frames give the launcher time to build _System and be gone; every assertion
			// below depends on that having finished.
			Scenes.Start(SystemLanguage.English);
			Engine.RunFrames(5);

			GameObject system = GameObject.Find("_System");
			Assert.NotNull(system);
			// Exactly one FTCore may exist across all objects, so any boot path that created a
			// second one would fail here.
			Assert.Single(Object.FindObjectsOfType<FTCore>());
			Assert.Null(GameObject.Find("_Launcher"));
			Assert.Same(system.GetComponent<FTCore>(), FTCore.Instance);

			// An empty scene is registered and loaded only to prove that _System is carried across
			// a load: the very same GameObject must still be found afterwards.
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
			// Locale reads the device language only inside GetSystemLanguage, so every change of
			// Engine.Language is followed by that call before Text is read.
			Engine.Language = SystemLanguage.French;
			Locale.GetSystemLanguage();
			Assert.Equal("UN POISSON N'EST PAS UNE ISLE", Locale.Text(Locale.L.TIP_0));

			// Past BTN_NO each table still holds its own key's entry, English where untranslated.
			SystemLanguage[] languages = { SystemLanguage.French, SystemLanguage.Spanish, SystemLanguage.German, SystemLanguage.Italian };
			string[] ranks = { "RANK MONDIAL", "RANKING GLOBAL", "WELTRANG", "RANK GLOBAL" };
			for (int i = 0; i < languages.Length; i++)
			{
				Engine.Language = languages[i];
				Locale.GetSystemLanguage();
				Assert.Equal("QUIT", Locale.Text(Locale.L.PROMPT_QUIT));
				Assert.Equal(ranks[i], Locale.Text(Locale.L.GLOBAL_RANK));
				Assert.Equal("PUT 3 FINGERS ON SCREEN TO PAUSE", Locale.Text(Locale.L.GAME_TIP_PAUSE_PC_1));
			}

			// A language cast from a bare number, with no table of its own, must still give the
			// English text.
			Engine.Language = (SystemLanguage)22;
			Locale.GetSystemLanguage();
			Assert.Equal("EXIT GAME?", Locale.Text(Locale.L.EXIT_GAME));
		}
	}
}
