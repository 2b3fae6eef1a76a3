using Xunit;
using UnityEngine;

public class cSplashTests
{
	[Fact]
	public void splashFadesAndLoadsMainMenu()
	{
		cPlay.start(1);
		cPlay.run("1");
		Assert.Contains(cEngine.m_draws, d => d.StartsWith("DrawTexture m_logoTexture1"));
		Assert.Contains("alpha 0.50", cEngine.m_draws[4]);
		cPlay.run("5.9");
		Assert.Equal("SplashScreen", cEngine.m_level);
		cPlay.run("0.2");
		Assert.Equal("MainMenu", cEngine.m_level);
		Assert.Contains("LoadLevel MainMenu", cPlay.printed);
	}
}
