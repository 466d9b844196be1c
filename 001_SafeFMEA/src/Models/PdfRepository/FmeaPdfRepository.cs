/*
 * Writes a paginated safety-analysis report into a PDF opened through the base class, with one
 * chapter per public Add method: a title page, tables of safety mechanisms, goals, diagnostics and
 * functions, per-component failure-mode sheets, a summary table with vertical headers, and a
 * metrics table. Each chapter starts a page with CreateNewPage, adds a bookmark under the root
 * outline created by AddPresentation, and draws its heading directly onto _currentGraphics. It
 * then builds a separate MigraDoc Document and renders that document's laid-out pages one by one
 * onto PDF pages. OpenDocument has to run first because it sets up _document, and AddPresentation
 * should run before the chapters so that _rootOutline exists as the parent of their bookmarks.
 * Chapters appear in the PDF in the order the caller invokes them.
 */
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.Rendering;
using PdfSharpCore.Drawing.Layout;
using PdfSharpCore.Drawing.Layout.enums;
using PdfSharpCore.Pdf;
using PdfSharpCore.Drawing;
using PdfSharpCore.Fonts;
using System;
using SafeFMEA.ViewModels;
using PdfSharpCore;
using System.Collections.Generic;
using System.Linq;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;
using Border = MigraDocCore.DocumentObjectModel.Border;

namespace SafeFMEA.Models.PdfRepository
{
	/// <summary>
	/// Adds report-specific chapter builders on top of PdfRepositoryBase. The document, current
	/// page, graphics, fonts, CreateNewPage and AddBookmark used throughout are inherited from it.
	/// </summary>
	internal class FmeaPdfRepository : PdfRepositoryBase
	{
		/// <summary>
		/// Top-level bookmark that AddPresentation creates and every chapter method passes as the
		/// parent of its own bookmark. It stays null until AddPresentation has run.
		/// </summary>
		private PdfOutline _rootOutline;
		/// <summary>
		/// Embedded logo image stored as base64 text behind a "base64:" prefix. AddPresentation
		/// strips the prefix before decoding.
		/// </summary>
		private const string BASE64LOGO = "base64:iVBORw0KGgoAAAANSUhEUgAAAR0AAAFeCAMAAACPeDuLAAAABGdBTUEAALGPC/xhBQAAAAFzUkdCAK7OHOkAAAAJcEhZcwAACxMAAAsTAQCanBgAAAMAUExURUdwTPrXVNC0Sq+YQvvYVdO3S82xSfvYVdi7TM+ySf///97ATvXTU/vYVfvYVda5S/rXVfvYVfjVVPrXVc6ySfrXVfrXVfvYVfnWVPTSU8esSPrYVfrXVfrXVPXTU9e6TPbUU/rXVcyxSeXGT9K1S+zMUuTET/rXVffUVPvYVfrXVfjWVPjWVOLDTvjWVPvYVdG0SvHPUvvYVeLDT/jWVObGT/bUVPXSU9u9TevLUejIUPnWVN/ATti6TPnWVPvYVePET+LCT+XGUNy9TfXTU/HPUvDPUuHCT9y+TfvYVe/NUtG1S9u9TObGT/nXVPfUVM6ySvfUVPDOUvHPUuXFT+7NUe/OUvnWVPTSU+/OUvXTU+XGT+zLUfrXVO/OUvfUVPTSU/LRU9W4S/TSU/jWVPLQU/DPUuLDTvXTU/LQU+3MUePET/HPUtW4S/bTU/fVVPjVVOjIUOvKUPLQU/TSU/TSU/jWVODBTuTFT/TSU/rXVfPSU+7NUfHQUufHUN2/TenJUO3NUffVVPPRU9/ATurJUOvKUffUVOzMUejIUPjVVO/OUurKUOvKUfjVVOzLUfjWVOLDT/DOUt6/TerKUO7NUe7NUuvKUerKUOzLUerKUObGT/bTVPfUVPTSU/HPUvvYVe/OUvTSU/HQUvXSU/XTU/HQUujIUPDPUu7NUfLQUvTSU+XFT/HPUufHT9y+TfDPUuPET+vLUfLRUvDOUvbUVMyvSO7NUuzMUfDOUurKUPbUVPTSU/jVVPLQUvTSU+bGT+PET/XTU/PRU+rJUenJUO7NUvfVVO7NUcGoR+3MUeLDTvfVVPXTU+jIUJuHPO3MUeTFT/HQUu/OUvfUVPTSU8qvSPDPUvPRU9/ATvHQUtq8TOfHUPPRU96/Tdi6TNS3S+zLUeLDTuXFT+fHUOnIUM6ySubHUN/ATs2xSfvYVeHCTtu9TfLRU9u9TeXFT7ScQ+nIUaSPP/HQUtq8TN2/TNK1SuTFT+HCTsmuSOTET+LDTuXFT9a5S52JPvvYVdQVAZAAAAD/dFJOUwD/BAH9BQP+AQIJCQv6/Ab6XuTuEP343fNqB/72990i6vMKERKyDvzo9fDo9xTx9xbZDmr1HuDiLhoW6p4n4VA9qbUY5O6tvTG3n4YrZOzwDeW0t1Sbp/rOo9haIBSr9MXRHtbdyiZQvMKXR8Yb28bYpWe6fNPuOF/f5Io3Z3E7db3K20FtLu0xrM5Er4nVKNpESDSCPMKQfo15o7S/yrHAQJC+rJpjI1E0cJ2b4WuHX4GVdU24m8qGzyuphtJ4lZ+YoYGThZLDVU/FS9GlqTi6TdZcrrE5V+iSqYF8+4x6cKiUePa4Ra9ZZIuPSVpU8i/4HfRktU7D4lfpz9ijeGDjj/EAADwgSURBVHja7X13XJNptr8S0j6BJBdINoZASAgkCyGDa+gDP2bIsFwuEHpol450FJEAFjrGAiKCFFH4KfYC1otYQUVdUVdRx3qt66g/Z2bnzs7O3tnde/09CSSkU/LSHM4/wySved/nvOf5nvqcM2/eHM3RHM3RHM3RHI2T7BsOf/XPBuocI9QQzOVE5MOvDl+8uwYzxwwlQmHWtgThTU1NsZyQa66IOYbI84Zeey2EhEQS2ALkR6bj+f2WCNQcV4Z5Q47Zd9Acj2S6LQkP2UTU1w/YdmC/NXqOMRLeuG5YuZGozxTGn61MdN9zf5MZkiC6f6TWAD0nP3quO47Hk5D6pPUXMung/xG1q7cZMT/iHXdfqzX4lbMHjdm7+qSQgDQ0un/Xa3gvYfafPUfB6nPzr2yw0/sV8wdNdti88gYFaSjavtxzRI/rOey5uZSCxdreX73WGo76tQKOy4ZLV42xhpzynXUGituNWnXfg6JPND94ZK213q+SN3ZbjqcFYA2Nl+y+5qqsoFCBBcvTjChMStTBB4sNfm3qHaVnuX/1GQ9DLGXpwe9icGquQNhlnt3uZqhPKj+7wQXza1LvKITB3n0XNlKwv12xfflajAbJQLhcu7jUxhBve3/BKlfcr0Z8EAYOG5afNCJ+tuLqzmsxZI3rRlhuOX9vqQ3e+MbuI2ssfx3wjMa47Di+K5lGDCjf/d1iutY1w112nN/mQcMHLFm5r/ZXwB80xnXVgptLScSAczcXrB3dXSC7nFi53YNGWZF29sReA8QnDjiWa47sXm/DpCTvOrDFbiyLRRvUfrfzqpsh0WPb+S2uuE8YntF0hw2XttvizWzLd252GSvQIqzXLLiXTMOTzl14cPqT3V5ojJd4U3GJAesPrl47Dh8chXM4cTYtmWZmlLZy32LrT9G7QOFc9+/Zvd6YaAwAZ5XdOA1gg8X7Vm43olA8ti3fHPPJ8QdYf2u+u7DEzcx46b3zO7zGvz1QBrV3L5QHmNGW7jq+weGTsg6B9eewGQAOkWKUdmlzDGZCrx5huerArqU2RJuNN1ev/YTgB1g4W1Zf3Egzc1t/cM/pCQdtQAhRAj94t+2XTiz+RPiDJgPAubDEluZ27szxHS5kHRYFtufdC1dX0GyW7jq/ee8n4Jyi4HZrHgBA5dosvbccrAit46+5rlq9e8kKGoD2Azsc6OjZvqli9p09mUyi2G4/C5Sx7rYuCuzSBTc32pi5le9evX9Wxw7Fm2rBrk0ks4AbFwGSQhPGQmEcNp+VOBdXV56YvdsLhbNbe3fnkgCijViL6wQ4Sky3XnMEwA+FtmkX2F6z0vlC6VnXXgMOJImTfFLsQKIh5TuAn4Pr3SgB6y8u2DILY2Nog72bl29LplE80lYC7wjq9wti0juO37xhTAHws2et3ezS7uDlbjl+BmBnwPrJClyhDWJACM2DQjHaDpyvWbS9UHDL2u8urDemDLkNONhkiWft3d3lthSa4/3jO2aNcwEA5wR4q1waAJx9tZOZD4d77Thwcb2bmdjpX+WFQc0GwInZvPzeRiHJY/vO7yY7GizeXsd3bRTSVly9cGT/zIcfuOuWA2c2GpsFLLmwZyoyCQjrxScuAfSngZfxYPHMFh+Ede0DEGcggjjMgVVTo2lBbOS0+J54WvL9A6tcyTOWPygMcKJPJnOBGgHvccqcILGCPHAGxDZAkmPPfku9Gcobly3H722iUWyX7BRjwFRiHR1g3f1NNjTbqzsf1FrPQO0O99py4OINoZkQuFT7p1zAJfAD9CTFAxjmiw1mmHYHtscRYNqbcTedOQClSzUuO+LaznIhkbZp26UdrvAZtalA6jdthRnR9urKzTHTZLeCSNIqoC7FodWDwD5HzJxNJfF5JIHRtdP4WKgh345i5pF29sHpmVGWKa41uTjkLx8A/vJ0alQQFxBndjxoNpsA/MRMv/WDop8GmRjbz8ySAeDETDscgu0ljikJiTabxC7eNGt3hOsGEKej4N2WiAFnJsQxxfHI1bsczfDieOSawGl8IjRj7eozm2hMkgRwZkqMF41xOLEyzYhIBK/shANump4CRnf2zyh3w4NNtWCVywxyccTOxb6VVwPwlORtyzc4TIuawFFDr8QbUcwkTzDDoisoHMh87V4vxNtsAnUtduip581AQwePK7BNE2epZp7tjhLDz8FzJLwksWwypYKNCqx/HZxDEvDzw67N1JIRkJ9edeCkGxPvVn7h2lTCD9k99FgEX8CteFnqOYNDTmj63gcXlgixZh4nz++YqjNfOGrqqQ4jioAXXFo5s7NJILG89sjuGzSwvYDimAr4QdvXNeSZk4hBHacGHOgzPVMLijj3LziziY0XZ77WGEy64PgVt+eQmNyUmlD3WVGDJSkA3uaG/Sxg/YVrrpPrUyWGZiTwmcwgK38/k9mSYkOAPMDOc2b6n9mmHS+whk3WbWCMulPpLCLBIqS5zmsWleajENan99x0FGBpG28umKwTy4FflwY7cgmcrP7MRPrsSu2LE+8LdrEIhsYbD96NmQTflOxT7B1FYrIHj6VS6bOvLATA85bzacZIw4DyndeyIX63aPvvIwFv8LxbhX6Bs7OkCGQFNl/JISKJtkvO1pOh5I1JydNGEdOUk9Vcwpi95VYIg9OrdxkxkZ85Rb7LhiryDKP7vA425xLYCWBTkWdzJaO47PB4moiAFaU0pUKzvXDUwpcVXAJx4aF37oGz/ZCL5CxqPEefyMqqqTRB6w4478LEFg6v2h8ADmzerCdx/mTlDbYpMSik2F3X7RX4rkyE12cPfgCA8wnwZkh97T0SwidguYP9VN32Aq4kVogkVsx2wFGGZzvP12V8AnGw2Fqn3zF5XcTkWxW60z+tU2MonL1n/0I8ybteF8sQnehLIqaHMj69E4cosnOLBb7tnS6GD/ybPLzwmN+neBwTFhidhH94NFCHn6BHR+CdSr0+ycOGuLoOIifMSwdVY9nA4zamBsI+Re4gnMNIxOCSiQMPmupL4mT4fZptOtDZW1n4iOiJBzTI3+QRWcX2n6ToAOB5lyDgNU8YeGAm/hGChaGfaoM7XMmXbFJY9kTfPcL91UPu7Ur4J8odNPUZ32ziwAP3DOFyjrlDq8/R5ECT0QmDImu/gMGws7Mz0S1BTY9eKIgonGgekO6fIIAYdtAY+/p3i0alwhIvH+1XFBeXlpYWrtGpbxrOM4T4sMFkgrBj32AkGIQWdgzqQ5vTjAJGIbe218tK87VeYgzIbds+a124g3A/RiK9/GFiewPh58unBHtCCTvomAO+YR1u+h+1EtKm/WlP2E3mx1HI9sJ+ndLjMEapSNA9QWcCXhdC4VyGFHYMNp8xT/e+QdG+aqx5Uwftao3RKMzBL9njqptzjAHAU/SUAZs47DAghB3E3uXniJu882yx2kUnOIOE9Yh8zNbOw9/s3K9j8BznGUzkh7lPhMUwrwaeoAdS2LE+cU+I5MY/Xk9Dalt2VE0C8iMlvqZN694yvnfCUkcHEOF+mcvOq0RMDHY4ZlYlEMKOXu2lpfiPSEfvEG3Cg7R5HEYEPDLybXLTwhzDc8d1TtvBGMUiQYI/eUKwk8cmNUEIOyiJ6Hz8yI5/DPpTahadTQ1J4v9S2pritQiP8ZnNupdUYKIHmbzmidgsdP98aGEHt+bSRrx4YcmxIR54jcumeWcQxf/VdwvxtdAMyeeO79XdOwbAgwfAg5oA7JwKghR2UF57tnMkImOWHpYWoEmrY9saKob++uycb5omJiIDbm6AoBoHQW3imuXVjR+WEc6RnLhbBdDBDmbV7hXDLHEMD88hali38GgkYegvfbeTvkGaRGf9ASgqbWEmVRaCfP/xi4DeQAfF6SgVMthBuSwoN5OuLSE2XqheePSzXvOkf3+2MTJPvfAg3S7ugKSQCxPawwxqsB8/7CwaZKe8gy4sSF6129ZUJiAh7Tnq1805mk6Qccptm6+RWvgmli9wgCRLgvNsnwjwwLJPBXG9SyArZEW7rL46YiIz1z9WLzz66U+5I//32Y3IPJKaqwhGF7bQobFPJwY86K/XxfFboNPn9C0HbeXYIQzxXmqmRiyEW9vkEdotJCNCDRNpJx/YQZMJgJl0HgbAM15Wk3/qIRZV2cEgE50F5fI4TNgYnq5ObbX3C+T/97ONYY+FKhcxN509DZW2INfdFgT1e43XimywwKeE0qGCZAMgOgqiwgl+vFRVbdEW5StuNGG6r6rwANGxhMz1c78Sx/H1G+dy/EASNBYy2IEvPi5TWMPv/4ZvnpuyP0EIeapkHRt67IrlKItO8so1kBkaMPtSHiXv2/EZluiBRja/ZS9EsIOy3HdfqIQynPth5UrOKJJXnK/idC2JLDdU/Mzm5DXIRAcUmYSmCJKKGePbjp0VAnPIYAe35uwmZZeJ4OjbbqQoPKTLTQQV09mj3VvRGTXcdGkxhBk2XEGsQNTrPK5/Y19jwcxKhQh2UHYPTtJUsTU+MkJBeJApixxV7T5aW+QSec4ijUG8FMKoCoLawmc3DoxrPT6RJLPYAohgB3daVXTEgc/wYIVIBqkpkqDG7wLCI38ZfuOlWiiDuTD7YidmhT98XLCTbiZsgciNQNtd22asxrZREh79Jad4asM9bZFpNiNX2d7cDKXoSICHYDsuZwKzzJyZUwVR9IK8duUmQ3X+gFu4PPIENKl3qgw9Yn2Xyi6jLIHIh1AAHlKkzzj+RXaNGzP9DjSwg3b9Lo2m1qditvm2yYSH0NHCUutTIWkRkXlSkxBrtHsLHVLmSICHmDUwDknwCSexw+uh2d6Y/TuTNcT4hAdveki/ErZ0aAhqYG07YjdiJ0t05sHsiouYOcvGHj6F3ckiimqggR2Ew+olmjI0hKvHOoadUWJ6U5CGgBiSstF7GHmwKw5ugbzogS4GnnE4E5hOc+bCRZDADspgx0U3jUFkYbhvlERikDlN6WYaI81u270lyIOkXV3tAnkhmhh4OOMAnsQaN4FVJSQnLfRiDtzQHEM2jfIdiqGyfY+xNGZIkWZL29MCJNr9wiro62UkwJN+Z8yyUB9LimtJREMiOhvOCLXkXQR5kRuB8CDzT8Wbab5KPwAkUEGuh5N2ZBJqGGGMqiKC+bKxgj0itRtEL0wgEp1z2nJ2po5haQB5KGHeWpPrxCjvEJYpPuqUz2SUWtFTswi2NYljvNqk1AkifY6y3nAzQGu+lxgSuRSvn98SZajtKn3bvN4sUoD3HZPJqNLD1efGcV7Wj1HSnHuFgnAfKPQ5fO/xG9pLKUydfPMChGHBQqTW1DolvzU3KWLr3kmpnEYkvi4iZqWO7bfJqelE/qlsCN4SyvLELuPRKik6MnrKmrSLjjgM1nhoXVgdfTKYA+orU9MJOZ1jgxKTqgpmRScUsKO393ibpA5JqKVOKf/oqxe95qMVPLEiDj1/R52k6le4z2Mmq2Zsv06tYREggR0Uxrk0Ni8vLyQk2Eozrfvp5x+61lmNQtWtz79JnBzRAcKT2MLnVI/JhEEXPOYIwp3hEDDHpe7py+DgYKvqdV9ops/ff/3D89YvRqPPX7jrTdpBH8uqCmKP/1gChOTQeKLolIvuQqwXc605LJ/P4fD5X2mhfz45+v7zhV+NQg+7n0zi4HT6QDqBVzOWG9gV5zCT/HWPoaB+t/lgcFgHZz4g0/kaSfDmUfebrkHBfK1EEAWHmkwed/ScIwX82JIxaC33JlvTjm91t7r0Fi/f6NgevmmUEkreq2qW6NlbPlK7WZS/lTqJB+hQLjUiSvoYCk7QJd4cQaSzznFtlPXmeyRKQng6R+uyBWWveiimZV0L8VprBG3D68jzJpEYnQuZSVWjAw8mFEQv+nW3dsinLy0lYINCXkZpNQedDlWzsB9FH95aELQZgxGliZN6lkUMPEEt7qNnI0pzmIP+Ou9xtNcREBFEsntyb4u0bBrum74EUCWHvN7VqKXClBnk6zmpoiMGHrZwDMDjfoVFyKvTGXZALZMbQbwuq9xBgcZlzx98JBadjx/jHj3jETSLTluV1+Qeg0K5nGKx40fNjKM9vTlxvjrXXqBc95RLdhQ3pfW2SCN34nKf9QwFDrufNxI1+6CRnpPc8w1ltyyJGVU1WmaCHprFPvzaXmfUWXthyDdn8qxaEzRtGtOeZ+uChiLGcbc+sJAaUac4e94kEz2zYwzA41Waw+4YoEMlOiDq13NonZMGYOa3HhokSn31J2UCjahTMulnxIaAx1O7qob5HWPxfXXW55hVB6WKnMCy6rtOUh90737VyJEKDPPLrofqMzacjkL7yWYOAJ7+h9z4UO3nIDHfBnN4DbpqT7Tr6huyGkHBwlvV6oVH1HtL7ouHz9+ovYppfsp98s/tohj+PeyoYu2ZCftFPewEf4aOd5ITHfDuRY253eqEh9ndNyI6QJLWdT00VSc6eankeZNP9MpqjlGLO0y7G8Fj52XqCDt6MVXr5fwHYkW1laMasbDIvVUkbyHznrxlqxOdGvepONSs517DEz7WCjxoz+A4fpiOsIOyvtMu7z4ghY25WRwVTGE3Hrqu8CnzzYtBNaITMiWiA3S6fwI3Plob8NDfteGdmnXM1ejtbXBS2CL4nOrqImXhMa3oy1X60KLrqIraYuY0JM6bEu4EZuZxo0q1mQ5er3OYEYUM3XJGgZnBiosUC891ZSc8rvpDo5JAEQa/XzhfBXXuTFHzX1y9Lz/osp8WyQD6nBiiI+wgqM1FypH1inW3BhVNYUISEB0lv3y+4NEzJeHBm/dPjeiIj6f38/jt32pePMIzmARgRyfTC2Z9J0QZXIHwHHqj6ITz3/T2xKlg0eH3PQp7Ut/Ne2Cq+kaLgYcd0alZpwdGt+EddYQdPfd+1RIufNG6XAV/gpnQepulosfmE1qfxCm6n53Z86aK6JkhXN5lzaXL2Vtz8DrCDsw6tUPVI0ByQSSDJSc8IqvWfHXn+x6+6JZDHn1WmM/U9ZmA+/jyOe2eGh1wvwxbdohuKTW4X81Ddf4mKzg3f0R4mPmtwSx1ljH+i644UznR8TeZMuYAwGxwImp2JvQA7Ah1e1swu8Istc4kO0FOeJAiq9wErlqv6vDz6zImYoHoTGE3NgA8EfiNGnU6gB2i+VadKs/IBb7q4+cE1ptbMuThdqtDnSEuvn0yaCoVnfjCKRQdscUTwmVl+GmwzBOf5rCzonWBHbRXVYWp+jgEO//Wm6AhjiDNW9Wjjvg7p+e9w0zEBmX4TWkjP1x9mIjTrqmjjl+YhehlCV0n0Ynkagp/st7k9gyZf+zGV1YsTbF44pfPFw4xmNJWSJ9K5oiBx5EY/069vMI9g7mODbpEC9D2y5JMNcU/2Qm968zxEvFYl5vP1RSK1+e9GhIe/SCNQj5ZW8se9KpK0gA8JtFtoFmPLrWUmJJwrua0i63VoUZxhSm3sTWLrzk/Q+zuGpwvrqDs+D5wSpkDKlXEwHNM/TtJbM5hh+iSGUG7lJpryUoRk25VVxA/6ucqzdVVBwgqpEa0eQ9ejbrazvhllVUN86MhVEKCwZ7TWE0/umnZDmvXYxbKtUHCmZTpXDvP79EVkLkJUb8OOdU1pVKuCzgXb3pDY68BSXTA1RZd6n6mhmFXsmyLN0N+qYO0ZsiCjvoQlCTQH5RL/Oq+yq1oFUH20Nv2MK2/R6hxFu+uO3Wk8cKq2bWO5nc/dp6jrL9G0PRNQxHOiAIMN7P2eG3SLTRw1X0AO4NYjS+aNXodafR+4y+rSjJPbtmZjvwjrExdJ2uRPFHZLg1hj5CQlTVfk7t+GPbUjz76U+jyPsp/+7y3+4kiRz+qjA7f9/zfz3ev/9P/wbjyjXr2p/XzLHw==";
		/// <summary>
		/// Column titles for the summary table. AddSummaryTable creates one 1.5 cm column per entry
		/// and fills the twelve cells of each data row by index 0 to 11, so reordering these titles
		/// requires the same reordering of those cell assignments.
		/// </summary>
		private string[] _summaryHeaders = { "Component", "FIT", "Safety Related", "Failure Mode", "Mode Ratio", "Safety Mechanism", "SM Diagnostic Coverage", "Single Point FIT", "LMPF", "LMPF Safety Mechanism", "LMPF Safety Coverage", "LMPF FIT" };


		/// <summary>
		/// All setup happens in OpenDocument; construction creates no PDF state.
		/// </summary>
		public FmeaPdfRepository()
		{
		}


		/// <summary>
		/// Opens the output on Letter-sized pages through the base overload, then allows printing
		/// and sets an owner password on the document's security settings. Both settings rely on
		/// the base call having created _document first.
		/// </summary>
		public void OpenDocument(string filename)
		{
			OpenDocument(filename, PageSize.Letter);
			this._document.SecuritySettings.PermitPrint = true;
			this._document.SecuritySettings.OwnerPassword = "<owner-password>";
		}

		/// <summary>
		/// Creates the title page. A MigraDoc document supplies a header carrying the logo, or a
		/// text header if the logo cannot be added. The title is drawn centered in the lower half
		/// of the page. This method also creates the root bookmark that later chapters attach to.
		/// </summary>
		public void AddPresentation(string title)
		{
			CreateNewPage();
			// The returned bookmark is kept in _rootOutline. If this method is called a second
			// time, later chapters attach to the newer root instead.
			_rootOutline = AddBookmark("SafeFMEA Report", true);
			Document doc = new Document();
			doc.Styles["Footer"].ParagraphFormat.AddTabStop("8cm", TabAlignment.Center);

			Section section = doc.AddSection();
			// The logo goes into the primary header so that rendering page 1 of this document
			// draws it. Any exception thrown inside this block switches to a text header instead
			// of aborting the title page.
			try
			{
				// ImageSharp is registered as PdfSharpCore's image backend only when no
				// implementation has been set yet, so an existing registration is kept.
				ImageSource.ImageSourceImpl ??= new ImageSharpImageSource<Rgba32>();
				// The seven-character "base64:" prefix is removed before decoding, because the ':'
				// is not a valid base64 character and would make Convert.FromBase64String throw.
				Image img = section.Headers.Primary.AddImage(ImageSource.FromBinary("logo.png", () => Convert.FromBase64String(BASE64LOGO.Substring("base64:".Length))));
				// The height is fixed at 2.5 cm and LockAspectRatio keeps the width proportional
				// to it. Top/Right positioning relative to line and margin pins the image to the
				// top-right, and Through wrapping lets it overlap other content instead of pushing
				// it aside.
				img.Height = "2.5cm";
				img.LockAspectRatio = true;
				img.RelativeVertical = RelativeVertical.Line;
				img.RelativeHorizontal = RelativeHorizontal.Margin;
				img.Top = ShapePosition.Top;
				img.Left = ShapePosition.Right;
				img.WrapFormat.Style = WrapStyle.Through;
				img.Resolution = 300;
			}
			catch (Exception e)
			{
				// The error message goes to the console and the section gets the text header
				// instead, so the title page is still produced.
				Console.WriteLine("Failed to add logo: " + e.Message);
				AddVallarixTextHeader(section);
			}

			// The title is drawn with PdfSharpCore directly, not through the MigraDoc document.
			// The box starts 1 cm in from each side and covers the lower half of the page, and
			// middle vertical alignment centers the text in that box. For example, on a 792-point
			// Letter page the box spans 396 to 792, so the title sits near 594, about three
			// quarters of the way down.
			var tf = new XTextFormatter(_currentGraphics) { Alignment = XParagraphAlignment.Center };
			tf.DrawString(title,
				new XFont(FontFamily, 20, XFontStyle.Bold),
				XBrushes.Black,
				new XRect(XUnit.FromCentimeter(1), _currentPage.Height / 2, _currentPage.Width - 2 * XUnit.FromCentimeter(1), _currentPage.Height / 2),
				// PdfSharpCore's formatter justifies unless the alignment is handed to the call.
				new TextFormatAlignment { Horizontal = XParagraphAlignment.Center, Vertical = XVerticalAlignment.Middle }
				);


			// Lays out the header-only document and paints its single page onto the same graphics
			// as the title, adding the logo or text header to that page. Page numbers passed to
			// RenderPage are 1-based.
			var renderer = new DocumentRenderer(doc);
			renderer.PrepareDocument();
			renderer.RenderPage(_currentGraphics, 1);
		}



		/// <summary>
		/// Writes the Safety Mechanisms chapter: a directly drawn heading, then a three-column
		/// table of name, mechanism and diagnostic coverage rendered over as many pages as MigraDoc
		/// needs. An empty list still produces the chapter, with only the header row in the table.
		/// </summary>
		public void AddSafetyMechanism(List<SafetyMechanismModel> safetyMechanismModels)
		{
			CreateNewPage();
			// Nested under the root bookmark, so AddPresentation must have run for this chapter to
			// appear beneath it.
			AddBookmark("Safety Mechanisms", true, _rootOutline);
			// Every chapter method makes this same assignment to MUH right after creating its
			// first page and before drawing its heading.
			_currentGraphics.MUH = PdfFontEncoding.Unicode;

			// The heading reuses the family of the inherited bold font at 18 pt, drawn 1 cm from
			// the left and 2 cm from the top. The section's 3 cm top margin set below starts the
			// table underneath it.
			XFont chapterFont = new XFont(_boldFont.FontFamily.Name, 18, XFontStyle.Bold);
			_currentGraphics.DrawString("Safety Mechanisms", chapterFont, XBrushes.Black,
				new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(2), this._currentPage.Width, this._currentPage.Height),
				XStringFormats.TopLeft);

			var doc = new Document();

			Section section = doc.AddSection();
			// The 3 cm top margin keeps the table clear of the directly drawn heading. The 4 cm
			// bottom margin leaves space at the foot of each page. Most chapters in this file use
			// the same pair of margins.
			section.PageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4);
			section.PageSetup.TopMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3);
			// The primary header repeats the chapter name on every page this document renders,
			// including continuation pages that have no directly drawn heading.
			AddSectionHeader(section, "Safety Mechanisms");

			Table table = section.AddTable();
			// Draws thin 0.75 pt lines around every cell; SetEdge below adds a heavier outer
			// frame.
			table.Borders.Width = 0.75;

			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(2));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4));

			Row headerRow = table.AddRow();
			// Light yellow shading, the same RGB value used for every header row and the fallback
			// title text in this file.
			Color headerColor = new Color(252, 226, 130);
			headerRow.Shading.Color = headerColor;
			headerRow.Cells[0].AddParagraph("Name");
			headerRow.Cells[1].AddParagraph("Safety Mechanism");
			headerRow.Cells[2].AddParagraph("Diagnostic Coverage");

			foreach (var item in safetyMechanismModels)
			{
				Row row = table.AddRow();
				// A null name or mechanism prints as an empty cell.
				row.Cells[0].AddParagraph(item.Name ?? "");
				row.Cells[1].AddParagraph(item.Mechanism ?? "");
				row.Cells[2].AddParagraph(item.DiagnosticCoverage.ToString());
			}
			// Frames the whole table with a 1.5 pt box covering columns 0 to 2 and Count + 1 rows,
			// the extra row being the header. For example, 4 mechanisms give a 3 × 5 block. The
			// row count must match the rows actually added, or the frame covers the wrong area.
			table.SetEdge(0, 0, 3, safetyMechanismModels.Count + 1, Edge.Box, BorderStyle.Single, 1.5, Colors.Black);

			var renderer = new DocumentRenderer(doc);
			renderer.PrepareDocument();

			// The first formatted page goes onto the page that already holds the heading, and a
			// new PDF page is created only before each later page. A two-page table therefore uses
			// the heading page plus one new page.
			for (int i = 0; i < renderer.FormattedDocument.PageCount; i++)
			{
				if (i > 0) CreateNewPage();
				renderer.RenderPage(_currentGraphics, i + 1);
			}
		}


		/// <summary>
		/// Writes one sheet per distinct component name. Grouping by Name collects all failure
		/// modes of a component. The first item of each group supplies the name, type, description
		/// and item FIT shown once for the component. Each failure mode then gets an effects
		/// paragraph and a fixed twelve-row parameter table.
		/// </summary>
		public void AddSafetyInvolvedComponents(List<ItemViewModel> itemsModel)
		{


			// GroupBy keeps groups in order of first appearance, so components print in the order
			// their first failure mode occurs in itemsModel. The grouping is evaluated lazily by
			// the foreach below.
			var groupedByComponent = itemsModel.GroupBy(x => x.Name);
			CreateNewPage();
			// The returned bookmark becomes the parent of each component's bookmark added in the
			// render loop.
			var componentH1 = AddBookmark("Safety-Involved Components", true, _rootOutline);
			_currentGraphics.MUH = PdfFontEncoding.Unicode;

			XFont chapterFont = new XFont(_boldFont.FontFamily.Name, 18, XFontStyle.Bold);
			// The heading is drawn 1 cm from the top. This page holds only the heading, because
			// each component's rendering below begins with CreateNewPage.
			_currentGraphics.DrawString("Safety-Involved Components", chapterFont, XBrushes.Black,
				new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(1), this._currentPage.Width, this._currentPage.Height),
				XStringFormats.TopLeft);

			foreach (var itemGroup in groupedByComponent)
			{
				// Each component gets its own MigraDoc document, so its pages are laid out
				// independently and always start on a new PDF page.
				Document doc = new Document();

				Section section = doc.AddSection();
				section.PageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4);
				// The renderer can be created before any content exists because layout happens
				// only when PrepareDocument is called after the loop.
				var renderer = new DocumentRenderer(doc);
				// Type, Description and ItemFit come from the group's first item only. Values of
				// these fields on the group's other items are not printed, and a null key or text
				// prints as "-".
				section.AddParagraph()
					.AddFormattedText("Name: ", TextFormat.Bold)
					.AddFormattedText(itemGroup.Key ?? "-", TextFormat.NotBold).AddFormattedText("\n")
					.AddFormattedText("Type: ", TextFormat.Bold)
					.AddFormattedText(itemGroup.ElementAt(0).Type ?? "-", TextFormat.NotBold).AddFormattedText("\n")
					.AddFormattedText("Description: ", TextFormat.Bold)
					.AddFormattedText(itemGroup.ElementAt(0).Description ?? "-", TextFormat.NotBold).AddFormattedText("\n")
					.AddFormattedText("Item FIT: ", TextFormat.Bold)
					.AddFormattedText(itemGroup.ElementAt(0).ItemFit.ToString(), TextFormat.NotBold).AddFormattedText("\n\n");


				section.AddParagraph()
					.AddFormattedText("Modes and Effects:", TextFormat.Bold);

				// Each failure mode adds an effects paragraph, a bold "Parameters" label and its
				// own table of four 3 cm columns.
				foreach (var item in itemGroup)
				{
					section.AddParagraph()
						.AddFormattedText("Failure Mode: ")
						.AddFormattedText(item.FailureMode ?? "")
						.AddFormattedText("\n")
						.AddFormattedText("Local Effect: ")
						.AddFormattedText(item.LocalEffect ?? "")
						.AddFormattedText("\n")
						.AddFormattedText("Block Effect: ")
						.AddFormattedText(item.BlockEffect ?? "")
						.AddFormattedText("\n")
						.AddFormattedText("System Effect: ")
						.AddFormattedText(item.SystemEffect ?? "").AddFormattedText("\n\n\n");

					section.AddParagraph()
						.AddFormattedText("Parameters", TextFormat.Bold).AddFormattedText("\n");

					Table table = section.AddTable();
					table.Borders.Width = 0.75;

					table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));
					table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));
					table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));
					table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));

					// Header-Zeile mit Hintergrundfarbe
					Row headerRow = table.AddRow();
					Color headerColor = new Color(252, 226, 130);
					headerRow.Shading.Color = headerColor;
					Cell cell = headerRow.Cells[0];
					// MergeRight = 3 joins the first cell with the three to its right, so each
					// block-header row spans the full 12 cm width.
					cell.MergeRight = 3;
					cell.AddParagraph("Quantitative").Format.Font.Bold = true;

					Row row1 = table.AddRow();
					row1.Cells[0].AddParagraph("Severity").Format.Font.Bold = true;
					row1.Cells[1].AddParagraph($"{item.Severity}");
					row1.Cells[2].AddParagraph("Detection").Format.Font.Bold = true;
					row1.Cells[3].AddParagraph($"{item.Detection}");

					Row row2 = table.AddRow();
					row2.Cells[0].AddParagraph("Occurrence").Format.Font.Bold = true;
					row2.Cells[1].AddParagraph($"{item.Occurrence}");
					row2.Cells[2].AddParagraph("Risk").Format.Font.Bold = true;
					row2.Cells[3].AddParagraph($"{item.Risk}");

					Row headerRow2 = table.AddRow();
					headerRow2.Shading.Color = headerColor;
					Cell cell2 = headerRow2.Cells[0];
					cell2.MergeRight = 3;
					cell2.AddParagraph("Diagnostic").Format.Font.Bold = true;


					Row row3 = table.AddRow();
					Cell cell3 = row3.Cells[0];
					// MergeRight = 1 pairs cells 0–1 for the label and cells 2–3 for the value,
					// giving two 6 cm halves.
					cell3.MergeRight = 1;
					cell3.AddParagraph("Diagnosticator").Format.Font.Bold = true;

					Cell cell4 = row3.Cells[2];
					cell4.MergeRight = 1;
					cell4.AddParagraph($"{item.DiagnosticName ?? "-"}");

					Row headerRow3 = table.AddRow();
					headerRow3.Shading.Color = headerColor;
					Cell cell5 = headerRow3.Cells[0];
					cell5.MergeRight = 3;
					cell5.AddParagraph("Component").Format.Font.Bold = true;

					Row row4 = table.AddRow();
					row4.Cells[0].AddParagraph("Mode Ratio").Format.Font.Bold = true;
					row4.Cells[1].AddParagraph($"{item.ModeRatio}");
					row4.Cells[2].AddParagraph("Mode FIT").Format.Font.Bold = true;
					// Mode FIT is printed in bold with six decimals; for example, 0.0123456
					// becomes "0.012346".
					row4.Cells[3].AddParagraph($"{item.ModeFit.ToString("F6")}").Format.Font.Bold = true;

					Row headerRow4 = table.AddRow();
					headerRow4.Shading.Color = headerColor;
					Cell cell6 = headerRow4.Cells[0];
					cell6.MergeRight = 3;
					cell6.AddParagraph("Safety/Critically").Format.Font.Bold = true;

					Row row5 = table.AddRow();
					row5.Cells[0].AddParagraph("Safety").Format.Font.Bold = true;
					// Chooses one of three statuses. If the item is not a safety violation it
					// prints "Non-critical". A violation that is controlled prints "Controlled",
					// and any other violation prints "Violation".
					row5.Cells[1].AddParagraph(item.SafetyViolation ? (item.SafetyControlled ? ("Controlled") : "Violation") : "Non-critical");
					row5.Cells[2].AddParagraph("Safety Mechanism").Format.Font.Bold = true;
					row5.Cells[3].AddParagraph(item.SafetyMechanismName ?? "-");

					Row row6 = table.AddRow();
					Cell cell7 = row6.Cells[0];
					cell7.AddParagraph("Safety Goal").Format.Font.Bold = true;
					cell7.MergeRight = 1;
					Cell cell8 = row6.Cells[2];
					cell8.AddParagraph($"{item.SafetyGoalName ?? "-"}");
					cell8.MergeRight = 1;

					Row headerRow5 = table.AddRow();
					headerRow5.Shading.Color = headerColor;
					Cell cell9 = headerRow5.Cells[0];
					cell9.MergeRight = 3;
					cell9.AddParagraph("Other").Format.Font.Bold = true;

					Row row7 = table.AddRow();
					Cell cell10 = row7.Cells[0];
					cell10.MergeRight = 1;
					cell10.AddParagraph("Assumptions").Format.Font.Bold = true;
					Cell cell11 = row7.Cells[2];
					cell11.MergeRight = 1;
					cell11.AddParagraph($"{item.Assumptions ?? "-"}");
					// Rows.Count is read after the last row has been added, so the 1.5 pt box
					// frames all twelve rows of this table.
					table.SetEdge(0, 0, 4, table.Rows.Count, Edge.Box, BorderStyle.Single, 1.5, Colors.Black);

					// Blank lines separate consecutive failure-mode blocks within the component's
					// document.
					section.AddParagraph().AddFormattedText("\n\n");
				}
				// Layout runs once per component, after all of its failure modes have been added.
				renderer.PrepareDocument();

				// A new PDF page is created before every formatted page, including the first, so
				// the chapter heading keeps a page of its own. The component's bookmark is
				// attached to the first of its pages.
				for (int i = 0; i < renderer.FormattedDocument.PageCount; i++)
				{
					CreateNewPage();
					if (i == 0)
					{
						AddBookmark(itemGroup.Key, false, componentH1);
					}
					renderer.RenderPage(_currentGraphics, i + 1);
				}
			}
		}

		/// <summary>
		/// Writes the summary chapter as one wide table with twelve 1.5 cm columns, 18 cm in total,
		/// and vertical header labels. An empty list returns before any page or bookmark is made,
		/// so the chapter is left out entirely.
		/// </summary>
		public void AddSummaryTable(List<SafetySummaryItemViewModel> safetySummaryItemsModel)
		{
			if (safetySummaryItemsModel.Count == 0)
				return;

			CreateNewPage();
			AddBookmark("Safety Summary", true, _rootOutline);
			_currentGraphics.MUH = PdfFontEncoding.Unicode;
			XFont chapterFont = new XFont(_boldFont.FontFamily.Name, 18, XFontStyle.Bold);
			_currentGraphics.DrawString("Safety Summary", chapterFont, XBrushes.Black,
				new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(2), this._currentPage.Width, this._currentPage.Height),
				XStringFormats.TopLeft);

			// KeepTogether = false lets MigraDoc split the table across pages instead of trying to
			// keep it on one page.
			var summaryTable = new Table { KeepTogether = false };
			summaryTable.Borders.Width = 0.75;

			foreach (var column in _summaryHeaders)
			{
				summaryTable.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1.5));
			}

			var headerRow = summaryTable.AddRow();
			// HeadingFormat repeats this header row at the top of each page the table continues
			// onto.
			headerRow.HeadingFormat = true;
			Color headerColor = new Color(252, 226, 130);
			headerRow.Shading.Color = headerColor;

			for (int i = 0; i < _summaryHeaders.Length; i++)
			{
				var cell = headerRow.Cells[i];
				// Each title is placed in a text frame so it can be rotated. Upward orientation
				// makes the text read from bottom to top inside a 1 cm × 3 cm frame, which makes
				// the header row about 3 cm tall.
				var textFrame = cell.AddTextFrame();
				textFrame.AddParagraph(_summaryHeaders[i]).Format.Alignment = ParagraphAlignment.Center;
				textFrame.Orientation = TextOrientation.Upward;
				textFrame.Width = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1);
				textFrame.Height = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3);
				// Centers the 1 cm frame in its column by halving the difference of the two
				// widths, both converted to points. With 1.5 cm columns, the left margin is (1.5 −
				// 1) / 2 = 0.25 cm, about 7.1 points.
				textFrame.MarginLeft = (float)summaryTable.Columns[i].Width / 2f - (float)textFrame.Width / 2f;
			}

			foreach (var item in safetySummaryItemsModel)
			{
				// Fixed-point format with four decimals, applied to the FIT, ratio, coverage and
				// FIT-result columns; for example, 12.3 becomes "12.3000".
				var fitFormat = "F4";
				var row = summaryTable.AddRow();
				row.Cells[0].AddParagraph(item.ComponentName ?? "-");
				row.Cells[1].AddParagraph(item.ItemFit.ToString(fitFormat));
				row.Cells[2].AddParagraph(item.SafetyRelated ?? "-");
				row.Cells[3].AddParagraph(item.FailureMode ?? "-");
				row.Cells[4].AddParagraph(item.ModeRatio.ToString(fitFormat));
				// Empty, whitespace or missing values print "-", so every one of the twelve cells
				// still gets a paragraph.
				row.Cells[5].AddParagraph(string.IsNullOrWhiteSpace(item.SafetyMechanismName) ? "-" : item.SafetyMechanismName);
				row.Cells[6].AddParagraph(item.SafetyMechanismDiagnosticCoverage.HasValue ? item.SafetyMechanismDiagnosticCoverage.Value.ToString(fitFormat) : "-");
				row.Cells[7].AddParagraph(item.SinglePointFit.HasValue ? item.SinglePointFit.Value.ToString(fitFormat) : "-");
				// A set latent flag is shown as a single glyph whose appearance depends on the
				// Wingdings font applied here. An unset flag leaves an empty paragraph.
				row.Cells[8].AddParagraph().AddFormattedText(item.HasLatentSafetyViolation ? "þ" : "", new MigraDocCore.DocumentObjectModel.Font("Wingdings"));
				// Only the text before the first space of the latent mechanism name is kept; for
				// example, "LM1 watchdog check" prints "LM1", so the narrow column holds a short
				// token.
				row.Cells[9].AddParagraph(string.IsNullOrWhiteSpace(item.LatentSafetyMechanismName) ? "-" : item.LatentSafetyMechanismName.Split(' ').FirstOrDefault());
				row.Cells[10].AddParagraph(item.LatentSafetyMechanismCoverage.HasValue ? item.LatentSafetyMechanismCoverage.Value.ToString(fitFormat) : "-");
				row.Cells[11].AddParagraph(item.LatentFit.HasValue ? item.LatentFit.Value.ToString(fitFormat) : "-");
			}

			var doc = new Document();

			// The section is created separately and attached to the document only after the table
			// is complete. Its margins and header match the other table chapters.
			var section = new Section();
			section.PageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4);
			section.PageSetup.TopMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3);
			AddSectionHeader(section, "Safety Summary");
			section.Add(summaryTable);
			doc.Add(section);

			var renderer = new DocumentRenderer(doc);
			renderer.PrepareDocument();

			// Each page is rendered first, and a new page is created only when another formatted
			// page follows. This way the heading page takes the first part and no empty page is
			// left at the end; for example, three formatted pages use the heading page plus two
			// new ones.
			for (int i = 0; i < renderer.FormattedDocument.PageCount; i++)
			{
				renderer.RenderPage(_currentGraphics, i + 1);
				if (i < renderer.FormattedDocument.PageCount - 1)
				{
					CreateNewPage();
				}
			}
		}

		/// <summary>
		/// Writes the metrics chapter as a borderless two-column table of seven label/value rows.
		/// Failure rates are printed with four decimals. The two fault metrics are fractions
		/// multiplied by 100 and shown as percentages, or as the text "NaN" when the value is not a
		/// number.
		/// </summary>
		public void AddMetrics(SafetyMetricsModel safetyMetrics)
		{
			CreateNewPage();
			AddBookmark("Metrics", true, _rootOutline);
			_currentGraphics.MUH = PdfFontEncoding.Unicode;

			XFont chapterFont = new XFont(_boldFont.FontFamily.Name, 18, XFontStyle.Bold);
			_currentGraphics.DrawString("Metrics", chapterFont, XBrushes.Black,
				new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(2), this._currentPage.Width, this._currentPage.Height),
				XStringFormats.TopLeft);

			var doc = new Document();

			Section section = doc.AddSection();
			section.PageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4);
			section.PageSetup.TopMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3);
			AddSectionHeader(section, "Metrics");

			Table table = section.AddTable();
			// Zero border width on the table, together with the zero set on each row by AddRow,
			// keeps the metrics free of grid lines.
			table.Borders.Width = 0;
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(6));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(2));

			// The custom format "0.0000" always shows four decimals; for example, a rate of 3.5
			// prints "3.5000".
			AddRow(table, new object[] { "Total Failure Rate", $"{safetyMetrics.TotalFailureRate:0.0000}" });
			AddRow(table, new object[] { "Total Safety Failure Rate", $"{safetyMetrics.TotalSafetyFailureRate:0.0000}" });
			AddRow(table, new object[] { "Total Non-Safety Failure Rate", $"{safetyMetrics.TotalNonSafetyFailureRate:0.0000}" });
			AddRow(table, new object[] { "Total Single Point Failure Rate", $"{safetyMetrics.TotalSinglePointFailureRate:0.0000}" });
			AddRow(table, new object[] { "Total Latent Failure Rate", $"{safetyMetrics.TotalLatentFailureRate:0.0000}" });
			// NaN is checked first because formatting NaN × 100 would print the culture's NaN text
			// followed by "%". Example: a value of 0.9734 prints "97.34%".
			AddRow(table, new object[] { "Single Point Faults Metric", double.IsNaN(safetyMetrics.SinglePointFaultsMetric) ? "NaN" : $"{(safetyMetrics.SinglePointFaultsMetric * 100):0.00}%" });
			AddRow(table, new object[] { "Latent Faults Metric", double.IsNaN(safetyMetrics.LatentFaultsMetric) ? "NaN" : $"{(safetyMetrics.LatentFaultsMetric * 100):0.00}%" });


			var renderer = new DocumentRenderer(doc);
			renderer.PrepareDocument();
			// RenderObject draws only the table, at 1 cm from the left and 4 cm from the top with
			// a 10 cm width limit, without paginating the section. The table therefore has to fit
			// on this single page, since nothing creates another page here.
			renderer.RenderObject(_currentGraphics,
									XUnit.FromCentimeter(1),  // Abstand von links
									XUnit.FromCentimeter(4),  // Position im Dokument
									XUnit.FromCentimeter(10), // Max-Breite
									table);                   // Tabelle
		}

		/// <summary>
		/// Adds one borderless row and writes each value's ToString into the cell with the same
		/// index. There must be no more values than the table has columns.
		/// </summary>
		private void AddRow(MigraDocCore.DocumentObjectModel.Tables.Table table, object[] values)
		{
			var row = table.AddRow();
			row.Borders.Width = 0;
			for (int i = 0; i < values.Length; i++)
			{
				row.Cells[i].AddParagraph(values[i].ToString());
			}
		}


		/// <summary>
		/// Writes the Safety Goals chapter as a two-column name/goal table. An empty list skips the
		/// chapter completely, including its page and bookmark, unlike AddSafetyMechanism, which
		/// always writes its chapter.
		/// </summary>
		public void AddSafetyGoals(List<SafetyGoalModel> safetyGoalModels)
		{
			if (!safetyGoalModels.Any())
				return;

			CreateNewPage();
			AddBookmark("Safety Goals", true, _rootOutline);
			_currentGraphics.MUH = PdfFontEncoding.Unicode;

			XFont chapterFont = new XFont(_boldFont.FontFamily.Name, 18, XFontStyle.Bold);
			_currentGraphics.DrawString("Safety Goals", chapterFont, XBrushes.Black,
				new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(2), this._currentPage.Width, this._currentPage.Height),
				XStringFormats.TopLeft);

			var doc = new Document();

			Section section = doc.AddSection();
			section.PageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4);
			section.PageSetup.TopMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3);
			AddSectionHeader(section, "Safety Goals");

			Table table = section.AddTable();
			table.Borders.Width = 0.75;

			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(2));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(10));

			Row headerRow = table.AddRow();
			Color headerColor = new Color(252, 226, 130);
			headerRow.Shading.Color = headerColor;
			headerRow.Cells[0].AddParagraph("Name");
			headerRow.Cells[1].AddParagraph("Goal");

			foreach (var item in safetyGoalModels)
			{
				Row row = table.AddRow();
				// A null name or goal prints as an empty cell.
				row.Cells[0].AddParagraph(item.Name ?? "");
				row.Cells[1].AddParagraph(item.Goal ?? "");
			}
			// The frame spans all columns through Columns.Count, plus the header and one row per
			// goal in height.
			table.SetEdge(0, 0, table.Columns.Count, safetyGoalModels.Count + 1, Edge.Box, BorderStyle.Single, 1.5, Colors.Black);
			var renderer = new DocumentRenderer(doc);
			renderer.PrepareDocument();

			// Same pagination as the other table chapters: the first formatted page goes onto the
			// heading page, and each later page gets a fresh PDF page.
			for (int i = 0; i < renderer.FormattedDocument.PageCount; i++)
			{
				if (i > 0) CreateNewPage();
				renderer.RenderPage(_currentGraphics, i + 1);
			}
		}

		/// <summary>
		/// Writes the Diagnostics chapter as a five-column table of id, name, mechanism,
		/// notification time and detection time. An empty list adds nothing to the PDF.
		/// </summary>
		public void AddDiagnostics(List<DiagnosticModel> diagnosticModels)
		{
			if (!diagnosticModels.Any())
				return;

			CreateNewPage();
			AddBookmark("Diagnostics", true, _rootOutline);
			_currentGraphics.MUH = PdfFontEncoding.Unicode;

			XFont chapterFont = new XFont(_boldFont.FontFamily.Name, 18, XFontStyle.Bold);
			_currentGraphics.DrawString("Diagnostics", chapterFont, XBrushes.Black,
				new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(2), this._currentPage.Width, this._currentPage.Height),
				XStringFormats.TopLeft);

			var doc = new Document();

			Section section = doc.AddSection();
			section.PageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4);
			section.PageSetup.TopMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3);
			AddSectionHeader(section, "Diagnostics");

			Table table = section.AddTable();
			table.Borders.Width = 0.75;

			// The column widths 1 + 3 + 6 + 2 + 2 add up to 14 cm.
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(6));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(2));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(2));

			Row headerRow = table.AddRow();
			Color headerColor = new Color(252, 226, 130);
			headerRow.Shading.Color = headerColor;
			headerRow.Cells[0].AddParagraph("Id");
			headerRow.Cells[1].AddParagraph("Name");
			headerRow.Cells[2].AddParagraph("Mechanism");
			headerRow.Cells[3].AddParagraph("Notification Time");
			headerRow.Cells[4].AddParagraph("Detection Time");

			foreach (var item in diagnosticModels)
			{
				Row row = table.AddRow();
				row.Cells[0].AddParagraph(item.Id.ToString());
				row.Cells[1].AddParagraph(item.Name ?? "");
				row.Cells[2].AddParagraph(item.Mechanism ?? "");
				row.Cells[3].AddParagraph(item.NotificationTime.ToString());
				row.Cells[4].AddParagraph(item.DetectionTime.ToString());
			}
			// The frame covers the header plus one row per diagnostic across all five columns.
			table.SetEdge(0, 0, table.Columns.Count, diagnosticModels.Count + 1, Edge.Box, BorderStyle.Single, 1.5, Colors.Black);

			var renderer = new DocumentRenderer(doc);
			renderer.PrepareDocument();

			// The first page shares the heading page, and later formatted pages each get a new PDF
			// page.
			for (int i = 0; i < renderer.FormattedDocument.PageCount; i++)
			{
				if (i > 0) CreateNewPage();
				renderer.RenderPage(_currentGraphics, i + 1);
			}
		}

		/// <summary>
		/// Writes the Functions chapter as a four-column table of id, name, description and lambda.
		/// An empty list adds nothing to the PDF.
		/// </summary>
		public void AddFunctions(List<FunctionModel> functionModels)
		{
			if (!functionModels.Any())
				return;

			CreateNewPage();
			AddBookmark("Functions", true, _rootOutline);
			_currentGraphics.MUH = PdfFontEncoding.Unicode;

			XFont chapterFont = new XFont(_boldFont.FontFamily.Name, 18, XFontStyle.Bold);
			_currentGraphics.DrawString("Functions", chapterFont, XBrushes.Black,
				new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(2), this._currentPage.Width, this._currentPage.Height),
				XStringFormats.TopLeft);


			var doc = new Document();

			Section section = doc.AddSection();
			section.PageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4);
			section.PageSetup.TopMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3);
			AddSectionHeader(section, "Functions");

			Table table = section.AddTable();
			table.Borders.Width = 0.75;

			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(1));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(8));
			table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));

			Row headerRow = table.AddRow();
			Color headerColor = new Color(252, 226, 130);
			headerRow.Shading.Color = headerColor;
			headerRow.Cells[0].AddParagraph("Id");
			headerRow.Cells[1].AddParagraph("Name");
			headerRow.Cells[2].AddParagraph("Description");
			headerRow.Cells[3].AddParagraph("Lambda");

			foreach (var item in functionModels)
			{
				Row row = table.AddRow();
				row.Cells[0].AddParagraph(item.Id.ToString());
				row.Cells[1].AddParagraph(item.Name ?? "");
				row.Cells[2].AddParagraph(item.Description ?? "");
				// Lambda is printed in scientific notation with three decimals; for example,
				// 0.000012345 becomes "1.235E-005" under .NET's E format.
				row.Cells[3].AddParagraph(item.Lambda.ToString("E3"));
			}
			// The frame covers the header plus one row per function across all four columns.
			table.SetEdge(0, 0, table.Columns.Count, functionModels.Count + 1, Edge.Box, BorderStyle.Single, 1.5, Colors.Black);

			var renderer = new DocumentRenderer(doc);
			renderer.PrepareDocument();

			for (int i = 0; i < renderer.FormattedDocument.PageCount; i++)
			{
				if (i > 0) CreateNewPage();
				renderer.RenderPage(_currentGraphics, i + 1);
			}
		}

		/// <summary>
		/// Writes the Components chapter in two parts. A component goes into the safety part if any
		/// of its failure modes has SafetyViolation set, and otherwise into the non-safety part, so
		/// each component appears in exactly one part. showSafetyOnly drops the non-safety part.
		/// showQuantitative and showDiagnostic are passed on to switch table blocks in
		/// RenderComponentSection.
		/// </summary>
		public void AddComponents(List<ItemViewModel> itemsModel, bool showQuantitative, bool showDiagnostic, bool showSafetyOnly)
		{

			// The grouping is materialized with ToList because both partitions below enumerate it.
			var groupedByComponent = itemsModel.GroupBy(x => x.Name).ToList();
			CreateNewPage();
			var componentH1 = AddBookmark("Components", true, _rootOutline);
			_currentGraphics.MUH = PdfFontEncoding.Unicode;

			XFont chapterFont = new XFont(_boldFont.FontFamily.Name, 18, XFontStyle.Bold);
			// Center format inside a rectangle that starts 1 cm in and is the full page size puts
			// the heading near the middle of the page, offset 1 cm right and down. This page
			// carries only the heading.
			_currentGraphics.DrawString("Components", chapterFont, XBrushes.Black,
				new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(1), this._currentPage.Width, this._currentPage.Height),
				XStringFormats.Center);
			// Holds the groups in which no item is a safety violation.
			var itemGroupNotSafetyViolation = groupedByComponent.Where(g => !g.Any(x => x.SafetyViolation)).ToList();

			// Nominal violations
			if (!showSafetyOnly && itemGroupNotSafetyViolation.Count > 0)
			{
				// Each part starts on its own page with a subheading and a bookmark under the
				// chapter's bookmark. The first group of the part is rendered onto that page.
				CreateNewPage();
				var nominalViolationsBookmark = AddBookmark("Non-Safety Violations", true, componentH1);

				_currentGraphics.DrawString("Non-Safety Violations", chapterFont, XBrushes.Black,
					new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(2), this._currentPage.Width, this._currentPage.Height),
					XStringFormats.TopLeft);

				for (int i = 0; i < itemGroupNotSafetyViolation.Count; i++)
				{
					var itemGroup = itemGroupNotSafetyViolation[i];
					// Passing isSafety as false gives these components the "Non-Safety Violations"
					// header and leaves out the Safety/Criticality block.
					RenderComponentSection(itemGroup, nominalViolationsBookmark, showQuantitative, showDiagnostic, false);

					// Neue Seite nur, wenn noch weitere Gruppen folgen
					if (i < itemGroupNotSafetyViolation.Count - 1)
						CreateNewPage();
				}
			}

			// Safety Violations
			var itemGroupSafetyViolation = groupedByComponent.Where(g => g.Any(x => x.SafetyViolation)).ToList();
			// The safety part is written whenever such groups exist, regardless of showSafetyOnly.
			if (itemGroupSafetyViolation.Count > 0)
			{
				// A fresh page is created even if the non-safety part was written, so this part
				// never shares a page with it.
				CreateNewPage();

				var safetyViolationsBookmark = AddBookmark("Safety Violations", true, componentH1);

				_currentGraphics.DrawString("Safety Violations", chapterFont, XBrushes.Black,
					new XRect(XUnit.FromCentimeter(1), XUnit.FromCentimeter(2), this._currentPage.Width, this._currentPage.Height),
					XStringFormats.TopLeft);

				for (int i = 0; i < itemGroupSafetyViolation.Count; i++)
				{
					var itemGroup = itemGroupSafetyViolation[i];
					// Passing isSafety as true adds the Safety/Criticality block and the "Safety
					// Violations" header.
					RenderComponentSection(itemGroup, safetyViolationsBookmark, showQuantitative, showDiagnostic, true);

					if (i < itemGroupSafetyViolation.Count - 1)
						CreateNewPage();
				}
			}
		}

		/// <summary>
		/// Builds one component group as its own MigraDoc document and renders it starting on the
		/// current PDF page, creating pages for any overflow. The Component and Other blocks are
		/// always present. Quantitative, Diagnostic and Safety/Criticality depend on the flags, so
		/// each table has between 4 and 12 rows. The caller must have a suitable page current,
		/// because the first formatted page is drawn without creating one.
		/// </summary>
		private void RenderComponentSection(
			IGrouping<string, ItemViewModel> itemGroup,
			PdfOutline outline,
			bool showQuantitative,
			bool showDiagnostic,
			bool isSafety)
		{
			var doc = new Document();
			var section = doc.AddSection();
			section.PageSetup.BottomMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(4);
			section.PageSetup.TopMargin = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3);

			// The header text chosen here repeats on every page of this component.
			if (isSafety)
			{
				AddSectionHeader(section, "Safety Violations");
			}
			else
			{
				AddSectionHeader(section, "Non-Safety Violations");
			}

			var renderer = new DocumentRenderer(doc);

			// Grunddaten
			var firstItem = itemGroup.First();
			// The group's first item supplies the type, description and item FIT shown once per
			// component; a null key or text prints as "-".
			section.AddParagraph()
				.AddFormattedText("Name: ", TextFormat.Bold)
				.AddFormattedText(itemGroup.Key ?? "-", TextFormat.NotBold).AddFormattedText("\n")
				.AddFormattedText("Type: ", TextFormat.Bold)
				.AddFormattedText(firstItem.Type ?? "-", TextFormat.NotBold).AddFormattedText("\n")
				.AddFormattedText("Description: ", TextFormat.Bold)
				.AddFormattedText(firstItem.Description ?? "-", TextFormat.NotBold).AddFormattedText("\n")
				.AddFormattedText("Item FIT: ", TextFormat.Bold)
				.AddFormattedText(firstItem.ItemFit.ToString(), TextFormat.NotBold).AddFormattedText("\n\n");

			section.AddParagraph().AddFormattedText("Modes and Effects:", TextFormat.Bold);

			foreach (var item in itemGroup)
			{
				// Failure Mode Info
				section.AddParagraph()
					.AddFormattedText("Failure Mode: ").AddFormattedText(item.FailureMode ?? "").AddFormattedText("\n")
					.AddFormattedText("Local Effect: ").AddFormattedText(item.LocalEffect ?? "").AddFormattedText("\n")
					.AddFormattedText("Block Effect: ").AddFormattedText(item.BlockEffect ?? "").AddFormattedText("\n")
					.AddFormattedText("System Effect: ").AddFormattedText(item.SystemEffect ?? "").AddFormattedText("\n\n\n");

				// Tabelle
				section.AddParagraph().AddFormattedText("Parameters", TextFormat.Bold).AddFormattedText("\n");

				// Each failure mode gets a new table with four 3 cm columns, filled only with the
				// blocks selected by the flags.
				var table = section.AddTable();
				table.Borders.Width = 0.75;
				table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));
				table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));
				table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));
				table.AddColumn(MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(3));

				// This is the same header shading used in every other table in the file.
				var headerColor = new Color(252, 226, 130);

				// Quantitative Section
				if (showQuantitative)
				{
					Row headerRow = table.AddRow();
					headerRow.Shading.Color = headerColor;
					var headerCell = headerRow.Cells[0];
					headerCell.MergeRight = 3;
					headerCell.AddParagraph("Quantitative").Format.Font.Bold = true;

					Row r1 = table.AddRow();
					r1.Cells[0].AddParagraph("Severity").Format.Font.Bold = true;
					r1.Cells[1].AddParagraph($"{item.Severity}");
					r1.Cells[2].AddParagraph("Detection").Format.Font.Bold = true;
					r1.Cells[3].AddParagraph($"{item.Detection}");

					Row r2 = table.AddRow();
					r2.Cells[0].AddParagraph("Occurrence").Format.Font.Bold = true;
					r2.Cells[1].AddParagraph($"{item.Occurrence}");
					r2.Cells[2].AddParagraph("Risk").Format.Font.Bold = true;
					r2.Cells[3].AddParagraph($"{item.Risk}");
				}

				// Diagnostic Section
				if (showDiagnostic)
				{
					Row headerRow = table.AddRow();
					headerRow.Shading.Color = headerColor;
					var headerCell = headerRow.Cells[0];
					headerCell.MergeRight = 3;
					headerCell.AddParagraph("Diagnostic").Format.Font.Bold = true;

					Row r3 = table.AddRow();
					var c1 = r3.Cells[0];
					c1.MergeRight = 1;
					c1.AddParagraph("Diagnosticator").Format.Font.Bold = true;
					var c2 = r3.Cells[2];
					c2.MergeRight = 1;
					c2.AddParagraph($"{item.DiagnosticName ?? "-"}");
				}

				// Component Section
				{
					Row headerRow = table.AddRow();
					headerRow.Shading.Color = headerColor;
					var headerCell = headerRow.Cells[0];
					headerCell.MergeRight = 3;
					headerCell.AddParagraph("Component").Format.Font.Bold = true;

					Row r4 = table.AddRow();
					r4.Cells[0].AddParagraph("Mode Ratio").Format.Font.Bold = true;
					r4.Cells[1].AddParagraph($"{item.ModeRatio}");
					r4.Cells[2].AddParagraph("Mode FIT").Format.Font.Bold = true;
					r4.Cells[3].AddParagraph($"{item.ModeFit.ToString("F6")}").Format.Font.Bold = true;
				}

				// Safety-Related Section
				if (isSafety)
				{
					Row headerRow = table.AddRow();
					headerRow.Shading.Color = headerColor;
					var headerCell = headerRow.Cells[0];
					headerCell.MergeRight = 3;
					headerCell.AddParagraph("Safety/Critically").Format.Font.Bold = true;

					Row r5 = table.AddRow();
					r5.Cells[0].AddParagraph("Safety").Format.Font.Bold = true;
					r5.Cells[1].AddParagraph(item.SafetyViolation
							? (item.SafetyControlled ? "Controlled" : "Violation")
							: "Non-critical");
					r5.Cells[2].AddParagraph("Safety Mechanism").Format.Font.Bold = true;
					r5.Cells[3].AddParagraph(item.SafetyMechanismName ?? "-");

					Row r6 = table.AddRow();
					var col1 = r6.Cells[0];
					col1.AddParagraph("Safety Goal").Format.Font.Bold = true;
					col1.MergeRight = 1;
					var col2 = r6.Cells[2];
					col2.AddParagraph($"{item.SafetyGoalName ?? "-"}");
					col2.MergeRight = 1;
				}

				// Other Section
				{
					Row headerRow = table.AddRow();
					headerRow.Shading.Color = headerColor;
					var headerCell = headerRow.Cells[0];
					headerCell.MergeRight = 3;
					headerCell.AddParagraph("Other").Format.Font.Bold = true;

					Row r7 = table.AddRow();
					var cell1_row7 = r7.Cells[0];
					cell1_row7.MergeRight = 1;
					cell1_row7.AddParagraph("Assumptions").Format.Font.Bold = true;
					var cell2_row7 = r7.Cells[2];
					cell2_row7.MergeRight = 1;
					cell2_row7.AddParagraph($"{item.Assumptions ?? "-"}");
				}

				// Box-Edge für Tabelle
				table.SetEdge(0, 0, 4, table.Rows.Count, Edge.Box, BorderStyle.Single, 1.5, Colors.Black);
				// Blank lines separate consecutive failure-mode blocks.
				section.AddParagraph().AddFormattedText("\n\n");
			}

			// Rendering
			renderer.PrepareDocument();
			// The bookmark is attached to the current page before the first formatted page is
			// drawn on it. Each later formatted page gets a new PDF page first.
			for (int i = 0; i < renderer.FormattedDocument.PageCount; i++)
			{
				if (i == 0) AddBookmark(itemGroup.Key, false, outline);
				if (i > 0) CreateNewPage();
				renderer.RenderPage(_currentGraphics, i + 1);
			}
		}

		///<summary>
        ///Adds the header used on PDF document pages
        ///</summary>
		private void AddSectionHeader(MigraDocCore.DocumentObjectModel.Section section, string headerText, double fontSize = 12, ParagraphAlignment alignment = ParagraphAlignment.Center)
		{
			// Adds the text to the primary header, so it repeats on every page of the section. It
			// defaults to 12 pt and centered alignment, with 0.5 cm of space after it to separate
			// it from the body.
			var headerParagraph = section.Headers.Primary.AddParagraph();
			headerParagraph.AddFormattedText(headerText, TextFormat.NotBold);
			headerParagraph.Format.Font.Size = fontSize;
			headerParagraph.Format.Alignment = alignment;
			headerParagraph.Format.SpaceAfter = MigraDocCore.DocumentObjectModel.Unit.FromCentimeter(0.5);
		}


		/// <summary>
		/// Fallback header for the title page when the logo cannot be added. It puts a bold, 20 pt,
		/// right-aligned word in the file's header yellow into the first-page header.
		/// </summary>
		private void AddVallarixTextHeader(Section section)
		{
			// First-page headers are used only when this flag is set; without it the fallback text
			// would not appear.
			section.PageSetup.DifferentFirstPageHeaderFooter = true;
			Paragraph headerParagraph = section.Headers.FirstPage.AddParagraph();
			headerParagraph.AddText("VALLARIX");
			headerParagraph.Format.Font.Size = 20;
			headerParagraph.Format.Font.Bold = true;
			headerParagraph.Format.Font.Color = new Color(252, 226, 130);
			headerParagraph.Format.Alignment = ParagraphAlignment.Right;
		}
	}
}
