/*
 * Declares HelpScene as an empty class with no members, base type or behavior.
 */
using UnityEngine;
using com.quaretra.superstar.app.view;
using com.quaretra.superstar.app.view.main;
using com.quaretra.superstar.app.control;
using com.quaretra.superstar.app.control.based;
using com.quaretra.superstar.app.control.contents;
using com.quaretra.superstar.app.util;

namespace com.quaretra.superstar.app.scene
{
	public class HelpScene
	{
	}
}
