/*
 * Masks blocked words in chat text with asterisks. Building the singleton queries the word table,
 * and OnQueryOk passes the words to BadWordParse. BadWordParse fills the shared lookups: hash for
 * multi-character words, charCheck for single characters, fastCheck with per-position bits, and
 * the minimum and maximum word lengths. ReplaceBadWord sends each run of characters in a fixed
 * ideograph range through ReplaceCNBadWord and copies other characters unchanged. It then runs
 * ReplaceENBadWord over the whole result, which checks space-separated tokens. Until the table has
 * loaded the lookups are empty, so nothing is masked.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Message;


namespace Cymevel.Mercenary2.UI.Data
{
	/// <summary>
	/// 屏蔽词数据类
	/// </summary>
	public class LJUIDataChatWorldsReplace : LJUIData
	{
		static LJUIDataChatWorldsReplace handler = null;
		
		public static LJUIDataChatWorldsReplace Instance
		{
			get
			{
				if (handler != null && handler.IsDispose) {
					handler = null;
				}
				if (handler == null) {
					handler = new LJUIDataChatWorldsReplace ();
				}
				return handler;
			}
		}

		private LJUIDataChatWorldsReplace ()
		{
			// Asks for every row of the replace-word configuration; OnQueryOk builds the lookups
			// from the result.
			LJGame.Instance.SendMessage (this, MsgTarget.Data, 
				new LJMsgDtQuery (LJDataGlobal.IdDtCfgReplaceWorld,OnQueryOk, new LJData.QPAll()));
		}

		/// <summary>
		/// 屏蔽词库资源
		/// </summary>
		private LJDtReplaceWorldCfg replaceWorldCfg ;
		//HashTable
		private HashSet<string> hash = new HashSet<string>();
		//存放对应的字节是否存在屏蔽词
		private byte[] fastCheck = new byte[ushort.MaxValue];
		//位数组 ushort的大小是65535
		private BitArray charCheck = new BitArray(ushort.MaxValue);
		  
		//表示屏蔽词组中最大和最小的词语的长度
		private int minWordLength = int.MaxValue;
		private int maxWordLength;
		/// <summary>
		///SendMessage是否启动
		/// </summary>
		public bool start = false;

		/// <summary>
		/// Only its first character is used; each mask is padded with it to the length of the
		/// matched word.
		/// </summary>
		private string _replaceString = "*";

		/// <summary>
		/// 是否是一个正常的UTF8字符
		/// </summary>
		/// <returns><c>true</c>, if surrogate valied was ised, <c>false</c> otherwise.</returns>
		/// <param name="value">Value.</param>
		private bool IsSurrogateValied(string value) {
			// Calls Char.ConvertToUtf32 on every control, non-ASCII or '<' character except the
			// listed whitespace, and skips the low half after a high surrogate. A conversion that
			// throws is rethrown with the whole text in the message; otherwise the result is true.
			int i = 0;
			for (int length = value.Length; i < length; i++) {
				char prev = value[i];                
				if ((prev <= 31) || (prev >= 127) || prev == '<') {
					try {
						switch (prev) {
						case '\b':
						case '\t':
						case '\n':
						case '\f':
						case '\r':
							continue;
						default:
							Char.ConvertToUtf32(value, i);
							if (Char.IsHighSurrogate(prev)) {
								i++;
							}
							continue;
						}
					}catch (Exception e) {
						throw new Exception("Error " + value, e);
					}
				}
			}
			return true;
		}

		  
		/// <summary>
		/// Tabs are fetched by index 1 through the key count, not by the key values that were
		/// returned.
		/// </summary>
		private void OnQueryOk(LJData data)
		{
			if (data is LJDtReplaceWorldCfg) {
				replaceWorldCfg = data as LJDtReplaceWorldCfg;
			}
			if (replaceWorldCfg != null) {
				List<int> keys = replaceWorldCfg.GetTabKeys ();
				List<string> reStr = new List<string> ();
				for (int i = 1; i <= keys.Count; ++i) {
					LJDtReplaceWorldTab dataTab = replaceWorldCfg.GetTab (i) as LJDtReplaceWorldTab;
					reStr.Add(dataTab.World);
				}
				BadWordParse (reStr);
				keys.Clear ();
				reStr.Clear ();
			}
		}
		/// <summary>
		/// 获取屏蔽词词组到hash表和Fast匹配数组中
		/// </summary>
		/// <param name="badwords">Badwords.</param>
		public void BadWordParse(List<string> badwords)
		{
			// Example: the word "abc" sets bit 0 in fastCheck['a'], bit 1 in fastCheck['b'] and
			// bit 2 in fastCheck['c']. Positions 7 and beyond all share bit 7. A scan can then
			// reject a candidate at offset j when the character there lacks bit min(j,7).
			foreach (var badword in badwords)
			{
				//更新对应的最大值
				maxWordLength = Math.Max(maxWordLength, badword.Length);
				//更新最小值
				minWordLength = Math.Min(minWordLength, badword.Length);
				//当词组长度在 0-6
				for (int i = 0; i < 7 && i < badword.Length; i++)
				{
					//通过得到英文单词，然后存入fastCheck 第二位，然后把对应位存进 1,  |代表位运算只要一个不为１则为１
					fastCheck[badword[i]] |= (byte)(1 << i);
				}
				//当词组长度大于6的时候，将fastCheck的Byte中的最高位存入1
				for (int i = 7; i < badword.Length; i++)
				{
					fastCheck[badword[i]] |= 1 << 7;
				}
				// Single-character words go only into charCheck. ReplaceENBadWord consults only
				// hash, so it does not mask them.
				if (badword.Length == 1)
				{
					charCheck[badword[0]] = true;
				}
				else
				{
					hash.Add(badword);
				}
			}
		}
		
		/// <summary>
		/// 截取屏蔽词
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="isHaveWorld">If set to <c>true</c> is have world.</param>
		public string ReplaceBadWord(string text,out bool isHaveWorld)
		{
			bool chIsHave = false;
			bool enIsHave = false;
			//先判断一整个字符串是否是UTF8字符
			IsSurrogateValied (text);
			//中文数量控制器
			int ChListSegement = 0;
			//存放中文词组
			string chList = string.Empty;
			//存放替换后的词
			string replaceText = string.Empty;
			//此时可以开始区分词组长度
			for (int i = 0; i <= text.Length; i++) {
				//j被当作某一个汉字
				char j = ' ';
				if (i != text.Length) {
					j = text[i];
				}
				//查找汉字
				int miCiU13F; 
				miCiU13F = j;
				//此时是汉字
				if ((miCiU13F >= 0x4e00) && (miCiU13F < 0x9eaf)) {
					ChListSegement = i;
					//chList最终是string类型?
					chList += j;
				}
				//此时不是汉字
				else {
					//chList中是存在汉字的
					if (chList.Length != 0) {
						//会对汉字进行过滤并返回变量
						bool segmentHave;
						// The masked run goes first and the current non-ideograph character after
						// it, which keeps the original order.
						replaceText += ReplaceCNBadWord(chList,out segmentHave);
						chIsHave |= segmentHave;
						//预防  聊天输入  是哈哈哈  但是检测后提交的时候 只发出了是哈  最后一个ｊ符号丢失
						if (i != text.Length) {
							replaceText += j;
						}
						ChListSegement = 0;
						chList = string.Empty;
					}
					//chList中是不存在汉字的
					else if (i != text.Length) {
						replaceText += j;
					}
				}
			}
			// The English pass runs over text that already has its ideograph runs masked.
			replaceText = ReplaceENBadWord (replaceText,out enIsHave);
			if (chIsHave || enIsHave) {
				isHaveWorld = true;
			} 
			else {
				isHaveWorld = false;
			}
			return replaceText;
		}

		/// <summary>
		/// 检测中文字符串中含有数据中符号  返回Bool类型  若true 则含有
		/// </summary>
		/// <returns><c>true</c>, if cnb ad word was replaced, <c>false</c> otherwise.</returns>
		/// <param name="text">Text.</param>
		/// <param name="mstring">Mstring.</param>
		public string ReplaceCNBadWord(string text,out bool isHaveWorld)
		{
			//获取通用计数器
			var i = 0;
			//false判断句子中是否含有敏感词汇
			isHaveWorld = false;

			// The while loop advances to the next character whose bit 0 is set, meaning it can
			// start a word. At the last character it stops even when that bit is clear.
			for (i = 0; i < text.Length; i++)
			{
				while ((fastCheck[text[i]] & 1) == 0)
				{
					if (i >= text.Length - 1)
					{
						break;
					}
					else
					{
						i++;
					}
				}
				// A single-character hit replaces every occurrence of that character in the text,
				// and the multi-character check is skipped at that position.
				if (minWordLength == 1 && charCheck[text[i]])
				{
					isHaveWorld = true;
					text = text.Replace(text[i], _replaceString[0]);
				}
				else
				{
					var j = 1;
					// The candidate grows one character at a time, bounded by the longest word
					// length and by the characters left.
					for (; j <= Math.Min(maxWordLength, text.Length - i - 1); j++)
					{
						if ((fastCheck[text[i + j]] & (1 << Math.Min(j, 7))) == 0)
						{
							break;
						}
						// The hash is consulted only once the candidate length j+1 reaches the
						// shortest word length, so the shortest matching prefix is masked first.
						if (j + 1 >= minWordLength)
						{
							var s = text.Substring(i, j + 1);
							if (hash.Contains(s))
							{
								isHaveWorld = true;
								char replace = _replaceString[0];
								
								var replaceBadword = _replaceString.PadRight(j + 1, replace);
								// Replace masks every occurrence of the matched word at once.
								// Example: with "你好" in hash, "说你好" becomes "说**".
								text = text.Replace(s, replaceBadword);
								// Together with the loop increment this moves the scan past the
								// masked span.
								i += j;
								break;
							}
						}
					}
				}
			}
			return text;
		}

		/// <summary>
		/// 检测客户端发送的聊天词汇中是否有敏感词组
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="isHaveWorld">If set to <c>true</c> is have world.</param>
		public string ReplaceENBadWord(string text,out bool isHaveWorld) 
		{
			// Splitting on each single space keeps empty tokens, so Join restores the original
			// spacing. Tokens are lowercased before lookup, so only lowercase words in hash can
			// match.
			var s = text.Split (new []{ ' ' });
			isHaveWorld = false;
			for (int g = 0; g < s.Length; g++) {
				var ltext = s[g];
				if(hash.Contains(ltext.ToLower()))
				{
					isHaveWorld = true;
					char replace = _replaceString[0];
					var streplacetext = _replaceString.PadRight(s[g].Length, replace);
					s[g] = streplacetext;
				}
			}
			return string.Join(" ", s);
		}

	}
}
