/*
 * Models one six-sided cell of the lights puzzle. wires holds its fixed connections on six sides,
 * rot turns them into transformedWires, and neightbours links the adjacent cells by the same side
 * index. A click advances rot by one step in FixedUpdate, and LightNeightbours spreads energy
 * through every pair of facing wires.
 */
using UnityEngine;

namespace Game.Code.Core.Content.Places.Games.Lights
{
    public class Bulb : MonoBehaviour
    {
        public int rot;
        public bool[] wires = new bool[6];
        public bool[] transformedWires = new bool[6];
        public Bulb[] neightbours = new Bulb[6];
        
        public bool Source = false;
        public bool possibility = false;
        public bool energy = false;
        
        private bool _clickedOn = false;
        private bool _rotationUpdateRequested = true;
        
        public Transform _wiresTransform;
        public tk2dSprite _sprite;
        
        void FixedUpdate () {
            updateSprite();
            if(_clickedOn)
            {
                rot++;
                _clickedOn = false;
                UpdateRotation();
            }
        }
        
        public void LightNeightbours()
        {
            if(energy || Source){
                for(int i = 0; i < 6; i++){
                    // A neighbour is lit only when both cells' rotated wires face each other, and
                    // the !energy check stops the recursion from revisiting cells.
                    if(transformedWires[i] && neightbours[i] != null && neightbours[i].transformedWires[getSwapedPoition(i)] && !neightbours[i].energy){
                        neightbours[i].energy = true;
                        neightbours[i].LightNeightbours();
                    }
                }
            }
        }
        
        public void UpdateRotation()
        {
            if(!_rotationUpdateRequested)
                return;
            _rotationUpdateRequested = false;
            if(rot == 6)
                rot = 0;
            for(int i = 0; i< 6; i++){
                // Shifts each wire by rot sides, wrapping past 5: with rot 2, wire 5 lands in slot
                // 1.
                int rotatedSlot = i+rot;
                if(rotatedSlot > 5)
                    rotatedSlot -= 6;
                if(wires[i]){
                    transformedWires[rotatedSlot] = true;
                }else{
                    transformedWires[rotatedSlot] = false;
                }
                
            }
            if(_wiresTransform == null){
                _wiresTransform = this.gameObject.transform;
            }
            for(int i = 0; i < _wiresTransform.childCount; i++) {
                Transform wr = _wiresTransform.GetChild(i);
                wr.gameObject.renderer.enabled = wires[i];
                wr.rotation = Quaternion.identity;
                // Child i shows wires[i], turned 60 degrees per slot and per rotation step, plus
                // the parent's own z angle.
                wr.eulerAngles = new Vector3(0,0,(60 - ((i * 60)) - (60 * rot)) + this.transform.parent.localRotation.eulerAngles.z);
            }
        }
        
        public void updateSprite()
        {
            if(energy || Source){
                // The sprite is swapped only when it differs, since this runs every physics step.
                if(_sprite.spriteId != _sprite.GetSpriteIdByName("lightbulb")){
                    _sprite.SetSprite(_sprite.GetSpriteIdByName("lightbulb"));
                }
            }else{
                if(_sprite.spriteId != _sprite.GetSpriteIdByName("lightbulb2")){
                    _sprite.SetSprite(_sprite.GetSpriteIdByName("lightbulb2"));
                }
            }
        }
        
        public void setNeightBours(Bulb b, int ptr) {
            this.neightbours[ptr] = b;
            // Links both ways, using the opposite side on the neighbour.
            b.neightbours[getSwapedPoition(ptr)] = this;
        }
        
        public bool connect(int i)
        {
            if(this.neightbours[i] == null)
                return false;
            this.neightbours[i].wires[getSwapedPoition(i)] = true;
            this.wires[i] = true;
            possibility = true;
            return true;
        }
        
        private int getSwapedPoition(int i)
        {
            // Returns the opposite side, which is i + 3 wrapped into 0 to 5, or -1 for anything
            // outside that range.
            switch(i){
                case 0:
                    return 3;
                case 1:
                    return 4;
                case 2:
                    return 5;
                case 3:
                    return 0;
                case 4:
                    return 1;
                case 5:
                    return 2;
                default:
                    return -1;
            }
        }

        public void ClickOn()
        {
            _clickedOn = true;
            _rotationUpdateRequested = true;
            SoundEffects.SoundManager.GetInstance().Play("Click");
        }
    }
}
