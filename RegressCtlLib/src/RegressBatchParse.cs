/*
 * Reads a batch script line by line into a list of RegressBatch objects and runs them when an
 * @PROCESS line is reached. parseBatch handles file-level lines (comments, blanks, @WORKLIB,
 * @SYSLOG) and passes the rest to parseLine, a state machine: outside a block it opens a batch or
 * alpha block or runs the collected batches, and inside one it hands lines to parseBatchContent or
 * parseAlphaContent until endbatch or endalpha. The state, the batch list, the processed count and
 * the log writer live on the instance and carry over between parseBatch calls. Results are 0 for
 * success, 1 for a failed batch run and -1 for anything else.
 */
using System;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace RegressCtlLib
{
	public class RegressBatchParse
	{
		/// <summary>
		/// Fills the iv and fx value slots that a line does not supply.
		/// </summary>
		public const double DUndef = -1.5E35;
		public const int LUndef = -2111111111;

		private static RegressBatchParse _instance;
		/// <summary>
		/// Creates one shared instance on the first call; the public constructor still allows
		/// separate instances, each with its own parsing state.
		/// </summary>
		public static RegressBatchParse getInstance() 
		{
			if(_instance == null)
				_instance = new RegressBatchParse();

			return _instance;
		}

		/// <summary>
		/// none means between blocks; batch and alpha mean a block is open, and its lines go to the
		/// matching content parser until its end keyword.
		/// </summary>
		private enum BatchStates
		{
			none,
			batch,
			alpha
		}
		
		private BatchStates curState = BatchStates.none;
		private List<RegressBatch> batches = new List<RegressBatch>();
		private RegressBatch currentBatch = null;
		/// <summary>
		/// Counts batches handed to ProcessBatch; if it is still zero at the end of the file, an
		/// error note goes to the log.
		/// </summary>
		private int totalBatchesProcessed = 0;

		private StreamWriter sWriter = null;
		
		public RegressBatchParse()
		{
		
		}

		// This is public function
		//
		//returns
		//0 - success
		//1 - in failing a batch
		//-1 - parsing failed 

		public int parseBatch(String batchFile)
		{
			StreamReader reader = null;
			try
			{
				// The reader is closed on every path out of this method.
				reader = File.OpenText(batchFile);
				String line = reader.ReadLine();
				// An empty file makes ReadLine return null here, so Trim throws and the catch
				// returns -1. Later lines are trimmed the same way as they are read.
				line = line.Trim();
				int lineNumber = 1;

				while (line != null)
				{
					// Skips lines starting with //, blank lines and any line that contains
					// @WORKLIB in any letter case.
					if (line.IndexOf("//") != 0 && line.Length > 0 && line.ToUpper().IndexOf("@WORKLIB") == -1)
					{
						if (line.ToUpper().IndexOf("@SYSLOG") != -1)
						{
							// The log path is everything after the first '=', trimmed, so '@SYSLOG
							// = run.log' gives 'run.log'; an existing file of that name is
							// replaced.
							String logFile = line.Substring(line.IndexOf("=") + 1).Trim();
							if (File.Exists(logFile))
								File.Delete(logFile);

							sWriter = File.CreateText(logFile);

							sWriter.WriteLine("Processing Batch File: {0}, at: {1}", batchFile, DateTime.Now);
						}
						else
						{
							int rt = parseLine(line);
							// The first failing line stops the whole file: its number is logged
							// and its code, 1 or -1, is returned.
							if(rt != 0)
							{
								if(sWriter != null)
								{
									sWriter.WriteLine("Error In Line(" + lineNumber.ToString() + "): " + line);
									sWriter.Close();
									sWriter = null;
								}

								reader.Close();
								return rt;
							}
						}
					}

					line = reader.ReadLine();
					if (line != null)
						line = line.Trim();
					lineNumber++;
				}

				reader.Close();

				// Reaching the end returns 0 even if a block was never closed or no @PROCESS line
				// ran a batch; the second case is only reported in the log.
				if (sWriter != null)
				{
					if (totalBatchesProcessed == 0)
					{
						sWriter.WriteLine("------------------------- ERROR ------------------------------------");
						sWriter.WriteLine("No batches were processed, please check your @PROCESS statements.");
						sWriter.WriteLine("@PROCESS statement only processes batches parsed in till that point.");
					}
					sWriter.Close();
					sWriter = null;
				}
				
				return 0;
			}
			catch(Exception)
			{

				// Any exception, including a missing file, is reported as -1, the same as a parse
				// error, and the reader and log are closed.
				if (reader != null)
					reader.Close();
				if (sWriter != null)
				{
					sWriter.Close();
					sWriter = null;
				}
				return -1;
			}
		}
		
		/// <summary>
		/// Parse a batch and return
		/// Return value
		/// 0  - Success
		/// -1 - Error
		/// 1  - Error in running a batch
		/// </summary>
		private int parseLine(String line)
		{
			try
			{
				int rt = -1;
				// Drops a trailing // comment, so 'open = a.dat // note' keeps only 'open = a.dat
				// '.
				int loc = line.IndexOf("//");
				if (loc != -1)
					line = line.Substring(0, loc);

				switch (this.curState)
				{
					case BatchStates.none:
						String name;
						String nameKeyWord;

						// By this time we are done with all necessary parsing
						// So process the batches and then return

						if (line.ToLower().IndexOf("@process") != -1)
						{
							int counter = 1;

							// Runs the batches in list order; the first exception logs its 1-based
							// position and returns 1, so the batches after it do not run.
							foreach(RegressBatch rB in batches)
							{
								try
								{
									totalBatchesProcessed++;
									rB.ProcessBatch(sWriter);
									counter++;
								}
								catch(Exception)
								{
									if (sWriter != null)
										sWriter.Write("Batch number:" + counter.ToString() + ", failed in processing");
									counter++;
									return 1;
								}
							}

							return 0;
						}
						
						name = "$NONAME";
						nameKeyWord = "batch";

						// Matching is by lower-case substring, so a line containing 'alpha' opens
						// an alpha block even if it also contains 'batch'. The name is the trimmed
						// text after the keyword: 'batch Run1' gives 'Run1', and an empty
						// remainder gives $NONAME.
						if (line.ToLower().IndexOf("batch") != -1)
						{
							this.curState = BatchStates.batch;
						}
						
						if (line.ToLower().IndexOf("alpha") != -1)
						{
							curState = BatchStates.alpha;
							nameKeyWord = "alpha";
						}
						
						if (this.curState == BatchStates.batch || this.curState == BatchStates.alpha)
						{
							String n = line.Substring(line.ToLower().IndexOf(nameKeyWord) + nameKeyWord.Length); 
							n = n.Trim();
							if (n != null && n != "")
								name = n;

							this.currentBatch = new RegressBatch();

							if (curState == BatchStates.alpha)
								this.currentBatch.MODE = RegressBatch.BatchMode.alpha;
							else if (curState == BatchStates.batch)
								this.currentBatch.MODE = RegressBatch.BatchMode.batch;

							this.currentBatch.BATCHNAME = name;

							this.batches.Add(this.currentBatch);

							return 0;
						}

						// A line outside a block that is neither @PROCESS nor a block opener is an
						// error.
						return -1;

					case BatchStates.batch:
						rt = this.parseBatchContent(line);
						break;

					case BatchStates.alpha:
						rt = this.parseAlphaContent(line);
						break;
					default:
						return -1;
				}

				return rt;
			}
			catch (System.Exception)
			{
				return -1;
			}
		}
		/// <summary>
		/// return 
		/// 0 - success
		/// -1 - error in parsing
		/// </summary>
		/// <param name="line"></param>
		/// <returns></returns>
		private int parseBatchContent(String line)
		{
			try
			{
				// Whitespace is removed only to read the keyword; the value is the original text
				// after the first '=', spaces included, so 'open = a.dat' stores ' a.dat'.
				System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"\s");
				String trimLine = r.Replace(line, "");

				int iEquals = trimLine.IndexOf("=");
				if (iEquals != -1)
				{
					String kWord = trimLine.Substring(0, iEquals).ToLower();
					String kVal = line.Substring(line.IndexOf("=") + 1);

					switch (kWord)
					{
						case "o":
						case "open":
							this.currentBatch.OPEN = kVal;
							break;

						case "i":
						case "import":
							this.currentBatch.IMPORT = kVal;
							break;

						case "run":
							String[] nms = kVal.Split(',');
							this.currentBatch.SCENARIOS = nms;
							break;

						case "db":
							String[] comps = kVal.Split(',');
							// Items are read as name,value pairs and an odd last item is dropped,
							// so 'A,1,B' gives the single pair [A,1].
							int nComps = comps.Length / 2;
							ArrayList bankList = new ArrayList();
							for (int i = 0; i < nComps; i++)
							{
								String[] pairs = {comps[i * 2], comps[i * 2 + 1]};
								bankList.Add(pairs);
							}

							this.currentBatch.SENDBANK = bankList;
							break;

						case "inf":
						case "info":
							this.currentBatch.INFOLEVEL = kVal;
							break;

						case "log":
							String[] lVal = kVal.Split(',');
							// A log line with other than two parts is accepted but changes
							// nothing.
							if (lVal.Length == 2)
							{
								this.currentBatch.CPPLOG  = lVal[0];
								this.currentBatch.FORTLOG = lVal[1];
							}
							break;

						case "sa":
						case "saveas":
							this.currentBatch.SAVEASPATH = kVal;
							break;

						default:
							//unknown keyword
							return -1;
					}
				}
				else
				{
					// A line without '=' must be a flag keyword; endbatch returns the parser to
					// the none state.
					switch(trimLine.ToLower())
					{
						case "norun":
							this.currentBatch.NORUN = true;
							break;

						case "s":
						case "save":
							this.currentBatch.SAVE = true;
							break;

						case "endbatch":
							this.curState = BatchStates.none;
							break;

						default:
							return -1;
					}
				}
			
				return 0;			
			}
			catch(System.Exception)
			{
				return -1;
			}

		}

		/// <summary>
		/// Keyword handling mirrors parseBatchContent, but there is no catch here, so conversion
		/// errors reach the catch in parseLine and become -1.
		/// </summary>
		private int parseAlphaContent(String line)
		{
			Regex r = new System.Text.RegularExpressions.Regex(@"\s");
			String trimLine = r.Replace(line, "");

			int iEquals = trimLine.IndexOf("=");
			if (iEquals != -1)
			{
				String kWord = trimLine.Substring(0, iEquals).ToLower();
				String kVal = line.Substring(line.IndexOf("=") + 1);

				switch (kWord)
				{
					case "inb":
					case "inbank":
						String[] comps = kVal.Split(',');
						this.currentBatch.INBANK = comps;
						break;

					case "comp":
					case "component":
						this.currentBatch.COMPNAME = kVal.Trim();
						break;

					case "inf":
					case "info":
						this.currentBatch.INFOLEVEL = kVal;
						break;

					case "log":
						String[] lVal = kVal.Split(',');
						if (lVal.Length == 2)
						{
							this.currentBatch.CPPLOG  = lVal[0];
							this.currentBatch.FORTLOG = lVal[1];
						}
						break;

					case "tr":
					case "trange":
						String[] rVal = kVal.Split(',');
						// Min and max are required. Further items set TTPTC when one reads
						// 'ttptc', and any other item sets UOM, with the last one winning. So
						// '300,500,K,ttptc' gives TMIN 300, TMAX 500, UOM K and TTPTC true.
						if (rVal.Length < 2)
							return -1;

						this.currentBatch.TMIN = Convert.ToDouble(rVal[0]);
						this.currentBatch.TMAX = Convert.ToDouble(rVal[1]);
						this.currentBatch.TTPTC = false;

						if (rVal.Length > 2)
						{
							for (int i = 2; i < rVal.Length; i++)
							{
								if (rVal[i].Trim().ToLower() == "ttptc")
									this.currentBatch.TTPTC = true;
								else
									this.currentBatch.UOM = rVal[i].Trim();
							}
						}
						break;
						
					case "step":
					case "steps":

						String[] sVal = kVal.Split(',');
						// With two items the first picks the type: 'npts,20' sets NPTS to 20, and
						// any other word sets INCR from the second item. A single item sets INCR
						// and leaves STEPTYPE unchanged.
						if (sVal.Length > 1)
						{
							if (sVal[0].ToLower().Trim() == "npts")
								this.currentBatch.STEPTYPE = RegressBatch.StepType.NPTS;
							else
								this.currentBatch.STEPTYPE = RegressBatch.StepType.INCR;

							if (this.currentBatch.STEPTYPE == RegressBatch.StepType.INCR)
								this.currentBatch.INCR = Convert.ToDouble(sVal[1]);
							else
								this.currentBatch.NPTS = Convert.ToInt32(sVal[1]);
						}
						else
							this.currentBatch.INCR = Convert.ToDouble(sVal[0]);

						break;

					case "eos":
						
						String[] eosVal = kVal.Split(',');
						if(! (eosVal.Length == 2))
							return -1;

						if(!CheckForValidEOS(eosVal[0]))
							return -1;

						// Each eos line builds a new one-entry list, so only the last eos line in
						// a block is kept; both key and value are stored trimmed and in lower
						// case.
						SortedList<String, String> eosSl = new SortedList<string, string>();
						// have to make sure that these are passed ini lower cases
						eosSl.Add(eosVal[0].Trim().ToLower(), eosVal[1].Trim().ToLower());
						this.currentBatch.EOS = eosSl;
						break;

					case "iv":

						String[] ivVal = kVal.Split(',');
						String ivEOS = ivVal[0];
						if(!CheckForValidEOS(ivEOS))
							return -1;

						// three parameters are passed in this case
						//1. minn val
						//2. min project value
						//3. max project value

						double[] val = {DUndef, DUndef, DUndef};
						// Up to three numbers follow the EOS name, and the missing ones stay
						// DUndef, so 'pr,0.1' gives [0.1, DUndef, DUndef]. A fourth number indexes
						// past the array and the line fails with -1.
						for(int i = 1; i < ivVal.Length; i++)
						{
							val[i - 1] = Convert.ToDouble(ivVal[i]);
							// to change the i to 0 indexed
						}

						SortedList <String, double[]> ivSL = new SortedList<string,double[]>();
						ivSL.Add(ivEOS.Trim().ToLower(), val);
						this.currentBatch.IVAL = ivSL;
						break;

					case "fx":

						String[] fxVal = kVal.Split(',');
						String fxEOS = fxVal[0];
						if(!CheckForValidEOS(fxEOS))
							return -1;

						// three parameters are passed in this case
						//1. minn val
						//2. min project value
						//3. max project value

						double[] val2 = {DUndef, DUndef, DUndef};
						// Same layout and limits as iv; the result is stored in FVAL.
						for(int i = 1; i < fxVal.Length; i++)
						{
							val2[i - 1] = Convert.ToDouble(fxVal[i]);
							// to change the i to 0 indexed
						}

						SortedList <String, double[]> fxSL = new SortedList<string,double[]>();
						fxSL.Add(fxEOS.Trim().ToLower(), val2);
						this.currentBatch.FVAL = fxSL;
						break;

					case "db":
						String[] dbComps = kVal.Split(',');
						int dbCnm = dbComps.Length / 2;
						ArrayList dbBankList = new ArrayList();
						for (int i = 0; i < dbCnm; i++)
						{
							String[] pairs = {dbComps[i * 2], dbComps[i * 2 + 1]};
							dbBankList.Add(pairs);
						}

						this.currentBatch.SENDBANK = dbBankList;
						break;

					case "maxi":
					case "maxiter":
						this.currentBatch.MAXITER = Convert.ToInt32(kVal);
						break;

					case "acc":
					case "accu":
						this.currentBatch.ACCURACY = Convert.ToInt32(kVal);
						break;

					case "sa":
					case "saveas":
						this.currentBatch.SAVEASPATH = kVal;
						break;

					default:
						//unknown keyword
						return -1;
				}
			}
			else
			{
				switch (trimLine.ToLower())
				{
					case "endalpha":
						this.curState = BatchStates.none;
						break;

					default:
						return -1;
				}
			}

			return 0;
		}

		private bool CheckForValidEOS(string EOS)
		{
			// Only srk and pr pass, compared after trimming and without regard to case.
			if(EOS.Trim().ToLower() == "srk" || EOS.Trim().ToLower() == "pr")
				return true;
			else
				return false;
		}
	}
}//NameSpace
