/*
 * Exposes four parameterless public methods whose bodies are empty, so calling them has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class genericOperationTool : MonoBehaviour
{
	public void animationStart()
	{
	}
	public void animationFinished()
	{
	}
	public void drawParticle()
	{
	}
	public void addDamage()
	{
	}
}
