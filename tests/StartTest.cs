/*
 * Checks that a plain start ends on the main panel with 3x3 checked, the mask hidden, the loader
 * gone and no engine errors.
 */
using UnityEngine;
using Xunit;

public class StartTest : GameTest
{
	[Fact]
	public void StartReachesTheMainPanelWithTheMaskAndLoaderGone()
	{
		Start();
		string screen = Run("show");
		Assert.Contains("panel Main", screen);
		Assert.Contains("Check3x3: [checkbox] checked", screen);
		Assert.Contains("ButtonEasy", screen);
		Assert.DoesNotContain("panel Mask", screen);
		Assert.Null(Find<Loader>());
		Assert.False(GameApplication.instance.mask.visible);
		Assert.Empty(Engine.errors);
	}
}
