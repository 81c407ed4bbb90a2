/*
 * Checks text lookup by language. A forced language name gives that language's strings, and
 * French, which has no strings here, gets the English ones. An empty forced value defers to the
 * device language set through Reiniciar. A missing key returns an empty string and writes an error
 * to Salida.
 */
using UnityEngine;
using Xunit;

public class Textos : PruebaMotor {

	[Fact]
	public void CadaIdiomaDaSusTextosYLosDemasElIngles() {
		Idioma.ForzarSystemLanguageActual("Catalan");
		Assert.Equal("Per a pares", Idioma.Texto("PadresTextosCabecera-Titulo"));
		Idioma.ForzarSystemLanguageActual("Spanish");
		Assert.Equal("Para padres", Idioma.Texto("PadresTextosCabecera-Titulo"));
		Idioma.ForzarSystemLanguageActual("French");
		Assert.Equal("For parents", Idioma.Texto("PadresTextosCabecera-Titulo"));

		// Sin forzar, manda el idioma del dispositivo
		Reiniciar(SystemLanguage.Spanish);
		// Clearing the forced value is what lets the device language chosen just above decide the
		// lookup.
		Idioma.ForzarSystemLanguageActual("");
		Assert.Equal(SystemLanguage.Spanish, Idioma.SystemLanguageActual());
		Assert.Equal("para padres", Idioma.Texto("ControlMenuHome-ForParentsTitulo"));
	}

	[Fact]
	public void UnaClaveQueNoExisteDaVacioYRegistraUnError() {
		Idioma.ForzarSystemLanguageActual("English");
		Assert.Equal("", Idioma.Texto("NoExiste"));
		Assert.Contains("[error] *** Idioma *** No existe key='NoExiste'", Salida);
	}
}
