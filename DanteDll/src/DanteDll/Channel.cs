/*
 * Plain holder for one channel's settings, with a text form that depends on its direction.
 */
using System;

namespace DanteDll
{
    public class Channel
    {
        public Boolean isRx;
        public int id;
        public string name;
        public String label;
        public Boolean mute;
        public Boolean enable;
        public int refLevel;
       
        public override String ToString()
        {
            // Receive channels show name labelled as comment and leave out label, enable and
            // refLevel.
            return isRx ? String.Format("Rx id={0} comment={1} mute={2}", id, name, mute) :
                          String.Format("Tx id={0} name={1} label={2} mute={3}, enable={4} refLevel={5}",
                                        id, name, label, mute, enable, refLevel);
        }
    };

}
