/*
 * Declares, with no implementation, the members a test method provides: property get/set,
 * waveform, data-rate, template, fixed-Rj and embedding settings, a run with or without a start
 * callback, and getters for results, item names, values and screenshots.
 */
using System;
using System.Collections.Generic;
namespace PCIECEM6RxTestPlugin
{
	public interface ISigTestMethod
	{

		void RunSigTest();

		void RunSigTest(Action onStart);

		void ComputeResult();

		void SetProperty(string strName,string strValue);
		string GetProperty(string strName);

		bool IsLocalRun();
		
		void SetReferenceWaveform(string strWaveformName0);

		void SetWaveformFile(string strFile);

		void SetDataRate(double dDataRate);

		void ApplySettings(bool bEyeDiagram);

		void LoadSetup(string strTemplate);

		string GetScreenshots();

		string GetResult(string strItem);

		void UseFixedRj(bool bSpecifyRj);
		void FixedRjValue(double dRjValue);

		List<string> GetlResultItem();

		List<string> GetResultValue();

		bool IsEmbedding();
		void SetEmbedding(bool bEmbed);
	}
}
