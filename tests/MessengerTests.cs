/*
 * Checks the Messenger hub. Listeners taking zero to three typed arguments are registered under a
 * name, called in the order they were added, and removed one at a time. A name whose last listener
 * is removed leaves eventTable. A name stays bound to the argument types of its first listener,
 * and by default a broadcast needs at least one listener.
 */
using System;
using System.Collections.Generic;
using Xunit;

public class MessengerTests
{
	[Fact]
	public void ListenersOfZeroToThreeArgumentsAreAddedCalledAndRemoved()
	{
		World.Begin(false);
		List<string> got = new List<string>();
		Callback h0 = () => got.Add("0");
		Callback<int> h1 = a => got.Add("1:" + a);
		Callback<int, string> h2 = (a, b) => got.Add("2:" + a + b);
		Callback<int, string, bool> h3 = (a, b, c) => got.Add("3:" + a + b + c);
		Messenger.AddListener("e0", h0);
		Messenger.AddListener("e0", () => got.Add("0b"));
		Messenger<int>.AddListener("e1", h1);
		Messenger<int, string>.AddListener("e2", h2);
		Messenger<int, string, bool>.AddListener("e3", h3);
		Messenger.Broadcast("e0");
		Messenger<int>.Broadcast("e1", 5);
		Messenger<int, string>.Broadcast("e2", 6, "x");
		Messenger<int, string, bool>.Broadcast("e3", 7, "y", true);
		Assert.Equal(new[] { "0", "0b", "1:5", "2:6x", "3:7yTrue" }, got);
		Messenger.RemoveListener("e0", h0);
		Messenger<int>.RemoveListener("e1", h1);
		Messenger<int, string>.RemoveListener("e2", h2);
		Messenger<int, string, bool>.RemoveListener("e3", h3);
		got.Clear();
		Messenger.Broadcast("e0");
		Assert.Equal(new[] { "0b" }, got);
		// e1 to e3 lost their only listener and are dropped from the table, while e0 keeps its
		// second, anonymous listener.
		Assert.Equal(new[] { "e0" }, MessengerInternal.eventTable.Keys);
	}

	[Fact]
	public void ANameKeepsOneSignatureAndRequiredListenersMustExist()
	{
		World.Begin(false);
		Messenger<int>.AddListener("e", a => { });
		// "e" already holds an int listener, so a listener or broadcast with other argument types
		// throws.
		Assert.Throws<InvalidOperationException>(() => Messenger<string>.AddListener("e", a => { }));
		Assert.Throws<InvalidOperationException>(() => Messenger.RemoveListener("e", () => { }));
		Assert.Throws<InvalidOperationException>(() => Messenger<string>.Broadcast("e", "x"));
		Assert.Throws<InvalidOperationException>(() => Messenger.Broadcast("nobody"));
		// DONT_REQUIRE_LISTENER lets a broadcast to a name with no listeners pass without
		// throwing.
		Messenger.Broadcast("nobody", MessengerMode.DONT_REQUIRE_LISTENER);
		Assert.Throws<InvalidOperationException>(() => Messenger.RemoveListener("nobody", () => { }));
	}
}
