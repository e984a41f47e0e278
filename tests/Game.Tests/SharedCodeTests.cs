/*
 * Checks two shared helpers: Quaternion.AlmostEquals with an angle tolerance, and the main-thread
 * action queue that WebResourceManager gets as an Invoker. Add and ShouldCheckWorks are not
 * public, so the test reaches them through reflection.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class SharedCodeTests
{
	[Fact]
	public void RotationsAreAlmostEqualWithinTheAngle()
	{
		// A 1° turn is within 5°, and a 90° turn is not.
		Assert.True(Quaternion.identity.AlmostEquals(Quaternion.AngleAxis(1f, Vector3.up), 5f));
		Assert.False(Quaternion.identity.AlmostEquals(Quaternion.AngleAxis(90f, Vector3.up), 5f));
	}

	[Fact]
	public void TheMainThreadQueueRunsEachActionOnceEvenWhenOneQueuesAnother()
	{
		TestGame.Boot();
		// Reaching the notice request shows that boot has created WebResourceManager.Instance.
		TestGame.RunUntil(() => TestGame.Requested("notice.example/notice_en"));
		WebResourceManager queue = WebResourceManager.Instance;
		MethodInfo add = typeof(Invoker).GetMethod("Add", BindingFlags.NonPublic | BindingFlags.Instance);
		// The queue is worked only while this flag is set.
		typeof(Invoker).GetProperty("ShouldCheckWorks", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(queue, true);
		int first = 0, second = 0;
		// The first action queues the second while it runs, and after 0.2 s each one has run
		// exactly once.
		add.Invoke(queue, new object[] { (Action)(() => { first++; add.Invoke(queue, new object[] { (Action)(() => second++) }); }) });
		TestGame.Run(0.2f);
		Assert.Equal(1, first);
		Assert.Equal(1, second);
	}
}
