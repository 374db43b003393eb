/// <summary>
/// Returns one shared styler instance, created when the class initialises.
/// </summary>
public static class FontStylerFactory
{
	private static IFontStyler m_styler = new QJFontStylerA();

	public static IFontStyler GetStyler()
	{
		return m_styler;
	}
}
