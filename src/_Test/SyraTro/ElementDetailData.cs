/*
 * Holds a pair of element records handed to ElementDetailPage, one for the main element and one
 * for the detail element.
 */
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class ElementDetailData
    {
        public ElementBackVO elementBackVO;
        public ElementBackVO elementDetailBackVO;

        public ElementDetailData(ElementBackVO _elementBackVO,ElementBackVO _elementDetailBackVO)
        {
	        elementBackVO = _elementBackVO;
	        elementDetailBackVO = _elementDetailBackVO;
        }
    }
}
