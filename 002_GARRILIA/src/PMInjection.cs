/*
 * Offers ready and push-registration calls whose bodies are empty, so calling them does nothing.
 */
using UnityEngine;

public class PMInjection {

	private static void _PMIsReady() {
	}

	private static void _RegisterPush() {
	}

	public static void PMIsReady() {
	}

	public static void RegisterPush () {
	}
}
