namespace EspaProgWin.DataClasses {

	/// <summary>
	/// Ereigniscodes
	/// </summary>
	public enum EventCodes : byte {
		Alle_Ereignisse = 0xFE,             // Wichtig: NICHT ändern!
		Abschaltungen = 0x13,               // Wichtig: NICHT ändern!
		Aktivierungen = 0x30,               // Wichtig: NICHT ändern!
		Alarme = 0x00,                      // Wichtig: NICHT ändern!
		Informationen = 0x5d,               // Wichtig: NICHT ändern!
		Störungen = 0x01,                   // Wichtig: NICHT ändern!
		TechnischeMeldungen = 0x25,         // Wichtig: NICHT ändern!
		TestModi = 0x26,                    // Wichtig: NICHT ändern!
		TestAktivierungen = 0x5C,           // Wichtig: NICHT ändern!
		GasAlarme = 0x2C,                   // Wichtig: NICHT ändern!
		Voralarme = 0x2F,                   // Wichtig: NICHT ändern!
		InspektionsAlarme = 0x49,           // Wichtig: NICHT ändern!
		ErstAlarmZmaZga = 0x33,             // Wichtig: NICHT ändern!
		Revisionen = 0x56,                  // Wichtig: NICHT ändern!
		InternAlarme = 0x67,                // Wichtig: NICHT ändern!
		Sabotage = 0x2B,                    // Wichtig: NICHT ändern!
		AlarmVorstufe = 0x68,               // Wichtig: NICHT ändern!
		Hinweise = 0x05,                    // Wichtig: NICHT ändern!
		Erkundung = 0x19,                   // Wichtig: NICHT ändern!
		Kein_Ereignis = 0xff,
	}
}
